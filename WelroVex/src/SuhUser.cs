/*
 * Shows an employee record in a fixed dialog where it can be edited and saved. The constructor
 * loads an SdlUser from SdlDB.DBServer and binds most fields to it. It copies the commission
 * percentages, the hour rate and the app authorisation bits into the controls by hand. On save,
 * doSave validates the inputs, writes the copied values back to mUser, saves it through
 * DBServer.SaveUser, updates the SdlCache.Users list and logs a security activity. Side handlers
 * capture fingerprints through one of two device libraries, edit dashboard items and reassign
 * product responsibilities when the user is deactivated.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using JalvaVel;
using BelraBex;
using static BelraBex.Enums;
using DigitalPersona;
using BioNetACSLib;
using SDKSampleCSharp;
using System.Linq;
using SDKSampleCSharp.Properties;
using System.Drawing;


using FennolioValidate = SharedUtils.FennolioValidate;
namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    /// <summary>
    /// Summary description for FennolioUser.
    /// </summary>
    public class SuhUser : JalvaVel.FormTemplate
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox textBoxFirstname;
        private System.Windows.Forms.TextBox textBoxLastname;
        private System.Windows.Forms.TextBox textBoxUsername;
        private System.Windows.Forms.TextBox textBoxPassword;
        private System.Windows.Forms.TextBox textBoxConfPassword;
        private System.Windows.Forms.Button buttonSecurity;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Button buttonSaveClose;
        private System.Windows.Forms.CheckBox checkBoxSuperUser;
        /// <summary>
        /// The user being edited; controls bind to this instance, and doSave passes it by ref to
        /// SaveUser and then puts it in SdlCache.Users.
        /// </summary>
        private SdlUser mUser;
        /// <summary>
        /// Bit mask assembled in doSave by OR-ing ShAppTypes values for each ticked app, then cast
        /// back to ShAppTypes into mUser.AuthApps.
        /// </summary>
        private int mAuthorisedApps = 0;
        /// <summary>
        /// Housekeeping has no checkbox on this form, so the flag carries a loaded Housekeeping bit
        /// through to doSave, which ORs it back in.
        /// </summary>
        private bool mHasHousekeeping = false;
        private System.ComponentModel.IContainer components;
        private CheckBox checkBox_Active;
        private GroupBox AuthorisedAppsGroupBox;
        private CheckBox AuthPOSCheckBox;
        private CheckBox AuthConfCheckBox;
        private CheckBox AuthAccomCheckBox;

        private Label OnlyNumbersLabel;
        private Label label6;
        private TextBox textBoxRefreshSpeed;
        private Button buttonFingerPrint;
        private CheckBox CSSCheckBox;
        private GroupBox CommissionGroupBox;
        private CheckBox commExclTaxesCbx;
        private Label label12;
        private TextBox commPercOnConfSalesTxb;
        private Label label13;
        private Label label10;
        private TextBox commPercOnAccomSalesTxb;
        private Label label11;
        private Label label9;
        private Label label8;
        private TextBox commDeductCCPercTxb;
        private TextBox commPercOnPosSalesTxb;
        private Label label7;
        private CheckBox commDeductCC_Cbx;
        private CheckBox commInclExtrasResCbx;
        private CheckBox commInclExtrasConfCbx;
        private Button buttonDashboardSetup;
        private CheckBox FloatCheckBox;
        private CheckBox TimeAndAttendanceCheckbox;
        private Label label14;
        private TextBox HourRateTextBox;

        public SuhUser()
        {
            // Passes -1 as the user ID; because buttonSecurity is enabled only for a UserID above
            // zero, it stays disabled until a save produces a positive ID.
            initialise(-1);
        }

        public SuhUser(int pUserID)
        {
            initialise(pUserID);
        }

        public SuhUser(int contactTypeID, int pUserID)
        {
            // Loads the user for pUserID in the same way as the single-argument constructor.
            initialise(pUserID);

        }

        private void initialise(int pUserID)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // With no active database the form keeps its designer defaults and returns early, so
            // mUser is not loaded and no validators or bindings are attached.
            if (!SdlDB.Active)
            {
                return;
            }

            this.mUser = SdlDB.DBServer.LoadUser(pUserID);
            // Security settings are keyed by UserID, so the button is enabled only for a stored
            // user; doSave repeats this check after SaveUser, which receives mUser by ref.
            this.buttonSecurity.Enabled = (mUser.UserID > 0);


            // Each text box gets a maximum length taken from the SdUsers column size and a
            // comma-separated set of allowed characters and ranges.
            FennolioValidateText.initialise(this.textBoxFirstname, SdlCache.UIColumnLength("SdUsers", "Firstname"), @"a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            FennolioValidateText.initialise(this.textBoxLastname, SdlCache.UIColumnLength("SdUsers", "Lastname"), @"a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", false);
            FennolioValidateText.initialise(this.textBoxUsername, SdlCache.UIColumnLength("SdUsers", "Username"), "a-z,A-Z,0-9,_" , false);
            // The password and confirmation boxes accept digits only, which matches the IsInteger
            // check in doSave.
            FennolioValidateText.initialise(this.textBoxPassword, SdlCache.UIColumnLength("SdUsers", "Password"), "0-9", false);
            FennolioValidateText.initialise(this.textBoxConfPassword, SdlCache.UIColumnLength("SdUsers", "Password"), "0-9", false);
            // Refresh speed is limited to five digits; the hour rate allows ten characters of
            // digits and dots.
            FennolioValidateText.initialise(this.textBoxRefreshSpeed, 5, "0-9", false);
            FennolioValidateText.initialise(this.HourRateTextBox, 10, "0-9,.", false);

            FennolioValidateText.initialise(this.commDeductCCPercTxb, SdlCache.UIColumnLength("SdUsers", "CommDeductCCPerc"), "0-9,.", false);
            FennolioValidateText.initialise(this.commPercOnPosSalesTxb, SdlCache.UIColumnLength("SdUsers", "CommPercOnPosSales"), "0-9,.", false);
            FennolioValidateText.initialise(this.commPercOnAccomSalesTxb, SdlCache.UIColumnLength("SdUsers", "CommPercOnAccomSales"), "0-9,.", false);
            FennolioValidateText.initialise(this.commPercOnConfSalesTxb, SdlCache.UIColumnLength("SdUsers", "CommPercOnConfSales"), "0-9,.", false);

            // Two-way bindings; the two extras checkboxes are hidden in the designer but are still
            // bound.
            this.commExclTaxesCbx.DataBindings.Add("Checked", this.mUser, "CommCalculateExclTaxes");
            this.commInclExtrasResCbx.DataBindings.Add("Checked", this.mUser, "CommInclResExtras");
            this.commInclExtrasConfCbx.DataBindings.Add("Checked", this.mUser, "CommInclConfExtras");

            // Setting Checked raises commDeductCC_Cbx_CheckedChanged, which enables the percentage
            // box before its text is filled; with a stored value of zero or less, the box stays
            // disabled, as set in the designer.
            if (mUser.CommDeductCCPerc > 0)
            {
                this.commDeductCC_Cbx.Checked = true;
                this.commDeductCCPercTxb.Text = mUser.CommDeductCCPerc.ToString();
            }
            // These percentages are copied rather than bound, so doSave must parse them back from
            // the text.
            this.commPercOnPosSalesTxb.Text = mUser.CommPercOnPosSales.ToString();
            this.commPercOnAccomSalesTxb.Text = mUser.CommPercOnAccomSales.ToString();
            this.commPercOnConfSalesTxb.Text = mUser.CommPercOnConfSales.ToString();

            this.textBoxFirstname.DataBindings.Add("Text", this.mUser, "Firstname");
            this.textBoxLastname.DataBindings.Add("Text", this.mUser, "Lastname");
            this.textBoxUsername.DataBindings.Add("Text", this.mUser, "LoginName");
            this.textBoxPassword.DataBindings.Add("Text", this.mUser, "LoginPassword");
            this.textBoxRefreshSpeed.DataBindings.Add("Text", this.mUser, "RefreshSpeed");
            this.checkBoxSuperUser.DataBindings.Add("Checked", this.mUser, "IsSuperUser");
            this.checkBox_Active.DataBindings.Add("Checked", this.mUser, "IsActive");
            this.TimeAndAttendanceCheckbox.DataBindings.Add("Checked",this.mUser,"TimeAndAttendance");
            // Formatted to two decimals, so a stored 12.5 shows as "12.50"; doSave reads it back
            // with Convert.ToDecimal.
            this.HourRateTextBox.Text = this.mUser.PerHourRate.ToString("0.00");

            // AuthApps is a flag set, and each test ticks the matching checkbox; for example,
            // Accommodation|CSS ticks only AuthAccomCheckBox and CSSCheckBox.
            if ((this.mUser.AuthApps & ShAppTypes.Accommodation) == ShAppTypes.Accommodation)
            {
                this.AuthAccomCheckBox.Checked = true;
            }
            if ((this.mUser.AuthApps & ShAppTypes.ConferencenManagement) == ShAppTypes.ConferencenManagement)
            {
                this.AuthConfCheckBox.Checked = true;
            }
            if ((this.mUser.AuthApps & ShAppTypes.Restaurant_Pub) == ShAppTypes.Restaurant_Pub)
            {
                this.AuthPOSCheckBox.Checked = true;
            }
            if ((this.mUser.AuthApps & ShAppTypes.CSS) == ShAppTypes.CSS)
            {
                this.CSSCheckBox.Checked = true;
            }
            // There is no checkbox for Housekeeping, so the bit is only remembered here.
            if ((this.mUser.AuthApps & ShAppTypes.Housekeeping) == ShAppTypes.Housekeeping)
            {
                this.mHasHousekeeping = true;
            }

            // Pre-fills the confirmation with the stored password, so an unchanged user passes the
            // match check in doSave.
            this.textBoxConfPassword.Text = mUser.LoginPassword;

            // When the session may not run the Restaurant_Pub app, Float Control is hidden and the
            // method returns before the layout moves and the FloatControl binding.
            if (!SdlDB.DBServer.MayExecuteApp((int)ShAppTypes.Restaurant_Pub))
            {
                FloatCheckBox.Visible = false;
                this.ClientSize = new System.Drawing.Size(295, 551);
                return;
            }

            // In the POS case the buttons move up from y=478 to 472 and the commission group from
            // 375 to 372.
            this.buttonClose.Location = new System.Drawing.Point(153, 472);
            this.buttonSaveClose.Location = new System.Drawing.Point(47, 472);
            CommissionGroupBox.Location = new System.Drawing.Point(9, 372);
            FloatCheckBox.Visible = true;
            // FloatControl is bound only in this branch, so it is left unchanged when the POS app
            // is unavailable.
            FloatCheckBox.DataBindings.Add("Checked",this.mUser,"FloatControl");
            this.ClientSize = new System.Drawing.Size(295, 551);
        }

        private void buttonSecurity_Click(object sender, System.EventArgs e)
        {
            // Security data needs a stored UserID, so unsaved users are ignored.
            if (mUser.UserID <= 0) return;
            // Pushes the current, unsaved super-user tick into the cached user before the dialog
            // opens; after the dialog closes, the checkbox is reloaded from that cached entry.
            SdlCache.GetUserFromUserID(mUser.UserID).IsSuperUser = checkBoxSuperUser.Checked;
            SuhUserSecurity f = new SuhUserSecurity(mUser.UserID);
            f.ShowDialog(this);            
            this.checkBoxSuperUser.Checked = SdlCache.GetUserFromUserID(mUser.UserID).IsSuperUser;
        }

        private void buttonClose_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        private void buttonSave_Click(object sender, System.EventArgs e)
        {
            // The result is not used; each failed check inside doSave already shows its own
            // message.
            this.doSave();
        }

        private void buttonSaveClose_Click(object sender, System.EventArgs e)
        {
            // Closes only when doSave reports success, so a failed validation keeps the dialog
            // open.
            if (this.doSave())
            {
                this.Close();
            }
        }

        /// <summary>
        /// Runs its checks in order: required fields, matching passwords, numeric password,
        /// password unique in the database, username unique among active cached users. It returns
        /// false at the first failure, with focus on the offending box; after that it writes the
        /// values, saves and updates the cache.
        /// </summary>
        private bool doSave()
        {
            // make some validation first
            if (this.textBoxLastname.Text.Trim() == "")
            {
                MessageBox.Show(this, SdlResources.getValue("strErrLastName"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                this.textBoxLastname.Focus();
                this.textBoxLastname.SelectAll();
                return false;
            }
            if (this.textBoxUsername.Text.Trim() == "")
            {
                MessageBox.Show(this, SdlResources.getValue("strLoginName"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                this.textBoxUsername.Focus();
                this.textBoxUsername.SelectAll();
                return false;
            }
            if (this.textBoxPassword.Text.Trim() == "")
            {
                MessageBox.Show(this, SdlResources.getValue("strLoginPassword"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                this.textBoxPassword.Focus();
                this.textBoxPassword.SelectAll();
                return false;
            }
            if (this.textBoxConfPassword.Text.Trim() == "")
            {
                MessageBox.Show(this, SdlResources.getValue("strConfirmPassword"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                this.textBoxConfPassword.Focus();
                this.textBoxConfPassword.SelectAll();
                return false;
            }
            // Both sides are trimmed, so "1234 " and "1234" count as a match.
            if (this.textBoxPassword.Text.Trim() != this.textBoxConfPassword.Text.Trim())
            {
                MessageBox.Show(this, SdlResources.getValue("strPasswordsDontMatch"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                this.textBoxConfPassword.Focus();
                this.textBoxConfPassword.SelectAll();
                return false;
            }
            //end of validation

            bool isInt = false;
            // IsInteger reports through the ref flag; on failure the confirmation is cleared and
            // false is returned, because isInt is false here.
            FennolioValidate.mFennolioValidate.IsInteger(this.textBoxPassword, ref isInt);
            if (!isInt == true)
            {
                MessageBox.Show(this, "Passwords can only consist of numbers !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                this.textBoxConfPassword.Clear();
                this.textBoxPassword.Focus();
                this.textBoxPassword.SelectAll();
                return isInt;
            }
            // The Password column is decrypted with SQL Server's DecryptByPassPhrase, using each
            // row's Username as the pass phrase, and compared with the entered password. The
            // current user is excluded by UserID, so any other match rejects the save.
            if (SdlDB.DBServer.CountRows("SdUsers",
                                         "WHERE cast(DecryptByPassPhrase(Username, [Password]) as nvarchar)=" + SdlDB.SQLString(this.textBoxPassword.Text.Trim(), false)
                                             + " AND UserID<>" + SdlDB.SQLSetIdStr(this.mUser.UserID)) != 0)
            {
                MessageBox.Show(this, "Password already in use ! Please enter a different password !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                this.textBoxPassword.Focus();
                this.textBoxPassword.SelectAll();
                return false;
            }

            // mUser is updated here, before the username check, so a later failure leaves this
            // rate already on the in-memory user.
            mUser.PerHourRate = Convert.ToDecimal(HourRateTextBox.Text);


            //Validation of username
            foreach (SdlUser u in SdlCache.Users)
            {
                // Compares lower-cased names against active cached users other than this one;
                // inactive users may share a login name. The text is not trimmed for this
                // comparison.
                if (u.IsActive && u.UserID != this.mUser.UserID && u.LoginName.ToLower() == this.textBoxUsername.Text.ToLower())
                {
                    MessageBox.Show(this, SdlResources.getValue("strUserExists"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    return false;
                }
            }

            //Validate authorisation to apps
            this.mUser.AuthApps = ShAppTypes.None;
            // Each ticked checkbox ORs its ShAppTypes bit into mAuthorisedApps; for example, POS
            // plus CSS yields Restaurant_Pub|CSS.
            if (this.AuthAccomCheckBox.Checked == true)
            {
                this.mAuthorisedApps = this.mAuthorisedApps | (int)ShAppTypes.Accommodation;
            }
            if (this.AuthConfCheckBox.Checked == true)
            {
                this.mAuthorisedApps = this.mAuthorisedApps | (int)ShAppTypes.ConferencenManagement;
            }
            if (this.AuthPOSCheckBox.Checked == true)
            {
                this.mAuthorisedApps = this.mAuthorisedApps | (int)ShAppTypes.Restaurant_Pub;
            }
            if (this.CSSCheckBox.Checked == true)
            {
                this.mAuthorisedApps = this.mAuthorisedApps | (int)ShAppTypes.CSS;
            }
            if (this.mHasHousekeeping == true)
            {
                this.mAuthorisedApps = this.mAuthorisedApps | (int)ShAppTypes.Housekeeping;
            }
            // Replaces the None set just above with the assembled mask.
            this.mUser.AuthApps = (ShAppTypes)this.mAuthorisedApps;

            // Writes the checkbox state directly as well as through the binding added in the
            // constructor.
            this.mUser.CommCalculateExclTaxes = (bool)this.commExclTaxesCbx.Checked;
            double taxPerc = 0;
            // TryParse leaves 0 on bad text. The CC percentage is kept only if the box is ticked
            // and the value is above 0; for example, unticked with "2.5" gives 0.0, and ticked
            // with "abc" gives 0.
            double.TryParse(this.commDeductCCPercTxb.Text, out taxPerc);
            this.mUser.CommDeductCCPerc = (this.commDeductCC_Cbx.Checked == true && taxPerc > 0) ? taxPerc : 0.0;
            double posPerc = 0;
            // The same zero fallback applies to each sales percentage, so an empty box stores 0.
            double.TryParse(this.commPercOnPosSalesTxb.Text, out posPerc);
            this.mUser.CommPercOnPosSales = posPerc;
            double accomPerc = 0;
            double.TryParse(this.commPercOnAccomSalesTxb.Text, out accomPerc);
            this.mUser.CommPercOnAccomSales = accomPerc;
            double confPerc = 0;
            double.TryParse(this.commPercOnConfSalesTxb.Text, out  confPerc);
            this.mUser.CommPercOnConfSales = confPerc;




            //save
            bool isSaved = SdlDB.DBServer.SaveUser(ref this.mUser);
            // SaveUser receives mUser by ref, so a new user can now have a positive UserID that
            // enables Security.
            this.buttonSecurity.Enabled = (mUser.UserID > 0);
            // change cache
            if (isSaved)
            {
                bool hasBeenAdded = false;
                // Replaces the cached entry with the same UserID, or appends if there is none, so
                // the username check on the next save sees this user.
                for (int i = 0; i < SdlCache.Users.Count; i++)
                {
                    if (SdlCache.Users[i].UserID == this.mUser.UserID)
                    {
                        hasBeenAdded = true;
                        SdlCache.Users[i] = mUser;
                        break;
                    }
                }
                if (hasBeenAdded == false)
                {
                    SdlCache.Users.Add(mUser);
                }

                // Logs a security-category activity, attributed to the signed-in user.
                SdlDB.DBServer.AddActivity("User created new user account for: " + SdlCache.GetUserFirstLastName(mUser.UserID), ActivityCategory.IsSecurity, -1, SdlCache.ActiveUserID);
            }
            return isSaved;
        }

        private void SuhUser_Load(object sender, EventArgs e)
        {

        }        

        private void checkBox_Active_CheckedChanged(object sender, EventArgs e)
        {

            // Only unticking is checked; ticking Active needs no handover.
            if (this.checkBox_Active.Checked == false)
            {
                SdlVenueInfo venue = SdlDB.DBServer.GetActiveVenue();
                // Deactivation is blocked while this user is the venue's reservation notification
                // employee with notification on; Active is re-ticked and the method returns.
                if (venue.EmployeeNotifyID == mUser.UserID && venue.EmployeeDoNotify==true)
                {
                    MessageBox.Show("This employee is selected as the Reservation Notification Employee." +
                        "First select a different user under venue settings -> Deposits & Accounting before you can de-activating this one", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    this.checkBox_Active.Checked = true;
                    return;
                }

                // Stops at the first matching product, so the warning is shown once however many
                // products match.
                foreach (SdhProduct prod in SdlCache.Products)
                {
                    if (mUser.UserID == prod.ResponsibleEmployee1ID || mUser.UserID == prod.ResponsibleEmployee2ID)
                    {
                        MessageBox.Show("This person is responsible for re-ordering products.\n" +
                            "Please select a different employee before de-activating this employee.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        break;
                    }
                }

                // Asks for a successor after the checks above; SuhUserPrompt receives this user's
                // ID along with the prompt text.
                string prompt = "Please select the employee who will take over the responsibilities of " + SdlCache.DisplayName(mUser.UserID);
                MessageBox.Show(prompt, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                SuhUserPrompt userPrompt = new SuhUserPrompt(prompt, mUser.UserID);
                userPrompt.ShowDialog(this);
                int selectedUserID = userPrompt.getSelectedUserID();
                // A positive ID means a successor was chosen; otherwise no products change.
                if (selectedUserID > 0)
                {
                    bool isSaved = false;
                    foreach (SdhProduct prod in SdlCache.Products)
                    {
                        // Any of the three responsibility slots that holds this user is switched
                        // to the successor, and the product is saved.
                        if (mUser.UserID == prod.ResponsibleEmployee1ID || mUser.UserID == prod.ResponsibleEmployee2ID || mUser.UserID == prod.Responsible_UserID)
                        {
                            if (mUser.UserID == prod.ResponsibleEmployee1ID)
                                prod.ResponsibleEmployee1ID = selectedUserID;
                            if (mUser.UserID == prod.ResponsibleEmployee2ID)
                                prod.ResponsibleEmployee2ID = selectedUserID;
                            if (mUser.UserID == prod.Responsible_UserID)
                                prod.Responsible_UserID = selectedUserID;
                            // A foreach iteration variable cannot be passed by ref, so the product
                            // is copied to a local first.
                            SdhProduct tmpProduct = prod;
                            if (SdlDB.DBServer.SaveProduct(ref tmpProduct))
                            {
                                isSaved = true;
                            }
                        }
                    }
                    // If at least one product saved, the cached product list is reloaded from the
                    // database.
                    if (isSaved)
                    {
                        SdlCache.Products = SdlDB.DBServer.LoadAllProducts();
                    }
                }
            }
        }

        private void checkBoxSuperUser_CheckedChanged(object sender, EventArgs e)
        {            
            // Mirrors the tick into mUser so buttonSecurity_Click and the save see it.
            if (checkBoxSuperUser.Checked)
            {
                mUser.IsSuperUser = true;
            }
            else
            {
                mUser.IsSuperUser = false;
            }
        }

        private void buttonFingerPrint_Click(object sender, EventArgs e)
        {
            DigitalPersona.Form_Main fpReader = new DigitalPersona.Form_Main();
            // With the BioNet status at 0 and no DigitalPersona reader present, there is no device
            // to scan with.
            if (BioNetACSDLL._GetDeviceStatus() == 0 && fpReader.CurrentReader == null)
            {
                MessageBox.Show(this, "Semper can't find the device.\nPlease make sure the device is installed and plugged in correctly!", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }

            // A non-zero BioNet status takes the BioNet path: the three stored prints are cleared
            // and the scan reports back asynchronously through the static callerOnReturn1 event.
            if (BioNetACSDLL._GetDeviceStatus() != 0)
            {
                mUser.Fingerprint1 = null;
                mUser.Fingerprint2 = null;
                mUser.Fingerprint3 = null;
                SDKSampleCSharp.Scan.callerOnReturn1 += new SDKSampleCSharp.Scan.OnReturn1(Scan_callerOnReturn);
                SDKSampleCSharp.Scan sc = new SDKSampleCSharp.Scan();
                sc.Start();            
            }
            else
            {
                // Enroll produces one template, and the same byte array goes into all three
                // fingerprint slots.
                if (fpReader.CurrentReader != null)
                {
                    fpReader.Enroll();
                    if (fpReader.ReturnVal != null)
                    {
                        mUser.Fingerprint1 = mUser.Fingerprint2 = mUser.Fingerprint3 = (byte[])fpReader.ReturnVal;
                    }
                    fpReader.Close();
                }
            }
        }
        /// <summary>
        /// Receives the three BioNet images and unsubscribes; removing a new delegate works because
        /// delegates with the same target and method compare equal.
        /// </summary>
        void Scan_callerOnReturn(byte[] img1, byte[] img2, byte[] img3)
        {            
            mUser.Fingerprint1 = img1;
            mUser.Fingerprint2 = img2;
            mUser.Fingerprint3 = img3;

            SDKSampleCSharp.Scan.callerOnReturn1 -= new SDKSampleCSharp.Scan.OnReturn1(Scan_callerOnReturn);
        }

        private void commDeductCC_Cbx_CheckedChanged(object sender, EventArgs e)
        {
            // Unticking resets the text to "0", so doSave stores 0 even if it skipped its own
            // checkbox test.
            if (this.commDeductCC_Cbx.Checked == true)
            {
                this.commDeductCCPercTxb.Enabled = true;
            }
            else
            {
                this.commDeductCCPercTxb.Enabled = false;
                this.commDeductCCPercTxb.Text = "0";
            }
        }

        /// <summary>
        /// Prevents the speed from being too fast, slowing the system to a crawl.
        /// </summary>
        private void textBoxRefreshSpeed_Leave(object sender, EventArgs e)
        {
            int speed;
            // Raises a parsed value below 60 to 60, so "15" becomes "60"; text that fails to parse
            // is left unchanged.
            if (int.TryParse(this.textBoxRefreshSpeed.Text, out speed) && speed < 60)
                this.textBoxRefreshSpeed.Text = "60";
            // Also clamps the bound property, so a stored value below 60 is raised even when the
            // text was not edited.
            if (mUser.RefreshSpeed < 60)
                mUser.RefreshSpeed = 60;
        }

        /// <summary>
        /// Displays the setup for the dashboard
        /// </summary>
        private void buttonDashboardSetup_Click(object sender, EventArgs e)
        {
            // Passes the current items in, then takes UsersDashboardItems from the dialog however
            // it was closed.
            DashboardSetupForm setup = new DashboardSetupForm(this.mUser.DashboardItems);
            setup.ShowDialog(this);
            this.mUser.DashboardItems = setup.UsersDashboardItems;
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on explicit disposal; the base class handles
            // the rest.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.textBoxFirstname = new System.Windows.Forms.TextBox();
            this.textBoxLastname = new System.Windows.Forms.TextBox();
            this.textBoxUsername = new System.Windows.Forms.TextBox();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.textBoxConfPassword = new System.Windows.Forms.TextBox();
            this.buttonSecurity = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.buttonSaveClose = new System.Windows.Forms.Button();
            this.checkBoxSuperUser = new System.Windows.Forms.CheckBox();
            this.checkBox_Active = new System.Windows.Forms.CheckBox();
            this.AuthorisedAppsGroupBox = new System.Windows.Forms.GroupBox();
            this.CSSCheckBox = new System.Windows.Forms.CheckBox();
            this.AuthPOSCheckBox = new System.Windows.Forms.CheckBox();
            this.AuthConfCheckBox = new System.Windows.Forms.CheckBox();
            this.AuthAccomCheckBox = new System.Windows.Forms.CheckBox();
            this.OnlyNumbersLabel = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.textBoxRefreshSpeed = new System.Windows.Forms.TextBox();
            this.buttonFingerPrint = new System.Windows.Forms.Button();
            this.CommissionGroupBox = new System.Windows.Forms.GroupBox();
            this.commInclExtrasResCbx = new System.Windows.Forms.CheckBox();
            this.commInclExtrasConfCbx = new System.Windows.Forms.CheckBox();
            this.commDeductCCPercTxb = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.commPercOnConfSalesTxb = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.commPercOnAccomSalesTxb = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.commPercOnPosSalesTxb = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.commDeductCC_Cbx = new System.Windows.Forms.CheckBox();
            this.commExclTaxesCbx = new System.Windows.Forms.CheckBox();
            this.buttonDashboardSetup = new System.Windows.Forms.Button();
            this.FloatCheckBox = new System.Windows.Forms.CheckBox();
            this.TimeAndAttendanceCheckbox = new System.Windows.Forms.CheckBox();
            this.label14 = new System.Windows.Forms.Label();
            this.HourRateTextBox = new System.Windows.Forms.TextBox();
            this.AuthorisedAppsGroupBox.SuspendLayout();
            this.CommissionGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(58, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Firstname :";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 41);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(59, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Lastname :";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 67);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(61, 13);
            this.label3.TabIndex = 3;
            this.label3.Text = "Username :";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 106);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(59, 13);
            this.label4.TabIndex = 4;
            this.label4.Text = "Password :";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(12, 132);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(97, 13);
            this.label5.TabIndex = 5;
            this.label5.Text = "Confirm Password :";
            // 
            // textBoxFirstname
            // 
            this.textBoxFirstname.Location = new System.Drawing.Point(115, 12);
            this.textBoxFirstname.Name = "textBoxFirstname";
            this.textBoxFirstname.Size = new System.Drawing.Size(166, 20);
            this.textBoxFirstname.TabIndex = 0;
            // 
            // textBoxLastname
            // 
            this.textBoxLastname.Location = new System.Drawing.Point(115, 38);
            this.textBoxLastname.Name = "textBoxLastname";
            this.textBoxLastname.Size = new System.Drawing.Size(166, 20);
            this.textBoxLastname.TabIndex = 1;
            // 
            // textBoxUsername
            // 
            this.textBoxUsername.Location = new System.Drawing.Point(115, 64);
            this.textBoxUsername.Name = "textBoxUsername";
            this.textBoxUsername.Size = new System.Drawing.Size(166, 20);
            this.textBoxUsername.TabIndex = 2;
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Location = new System.Drawing.Point(115, 103);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.PasswordChar = '*';
            this.textBoxPassword.Size = new System.Drawing.Size(166, 20);
            this.textBoxPassword.TabIndex = 3;
            // 
            // textBoxConfPassword
            // 
            this.textBoxConfPassword.Location = new System.Drawing.Point(115, 129);
            this.textBoxConfPassword.Name = "textBoxConfPassword";
            this.textBoxConfPassword.PasswordChar = '*';
            this.textBoxConfPassword.Size = new System.Drawing.Size(166, 20);
            this.textBoxConfPassword.TabIndex = 4;
            // 
            // buttonSecurity
            // 
            this.buttonSecurity.Location = new System.Drawing.Point(193, 181);
            this.buttonSecurity.Name = "buttonSecurity";
            this.buttonSecurity.Size = new System.Drawing.Size(80, 40);
            this.buttonSecurity.TabIndex = 8;
            this.buttonSecurity.Text = "Configure Security";
            this.buttonSecurity.UseVisualStyleBackColor = true;
            this.buttonSecurity.Click += new System.EventHandler(this.buttonSecurity_Click);
            // 
            // buttonClose
            // 
            this.buttonClose.Location = new System.Drawing.Point(153, 478);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(98, 25);
            this.buttonClose.TabIndex = 11;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // buttonSaveClose
            // 
            this.buttonSaveClose.Location = new System.Drawing.Point(47, 478);
            this.buttonSaveClose.Name = "buttonSaveClose";
            this.buttonSaveClose.Size = new System.Drawing.Size(100, 25);
            this.buttonSaveClose.TabIndex = 10;
            this.buttonSaveClose.Text = "Save && Close";
            this.buttonSaveClose.UseVisualStyleBackColor = true;
            this.buttonSaveClose.Click += new System.EventHandler(this.buttonSaveClose_Click);
            // 
            // checkBoxSuperUser
            // 
            this.checkBoxSuperUser.AutoSize = true;
            this.checkBoxSuperUser.Location = new System.Drawing.Point(115, 155);
            this.checkBoxSuperUser.Name = "checkBoxSuperUser";
            this.checkBoxSuperUser.Size = new System.Drawing.Size(79, 17);
            this.checkBoxSuperUser.TabIndex = 5;
            this.checkBoxSuperUser.Text = "Super User";
            this.checkBoxSuperUser.UseVisualStyleBackColor = true;
            this.checkBoxSuperUser.CheckedChanged += new System.EventHandler(this.checkBoxSuperUser_CheckedChanged);
            // 
            // checkBox_Active
            // 
            this.checkBox_Active.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBox_Active.ForeColor = System.Drawing.Color.Red;
            this.checkBox_Active.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBox_Active.Location = new System.Drawing.Point(196, 155);
            this.checkBox_Active.Name = "checkBox_Active";
            this.checkBox_Active.Size = new System.Drawing.Size(85, 20);
            this.checkBox_Active.TabIndex = 6;
            this.checkBox_Active.Text = "Active";
            this.checkBox_Active.CheckedChanged += new System.EventHandler(this.checkBox_Active_CheckedChanged);
            // 
            // AuthorisedAppsGroupBox
            // 
            this.AuthorisedAppsGroupBox.Controls.Add(this.CSSCheckBox);
            this.AuthorisedAppsGroupBox.Controls.Add(this.AuthPOSCheckBox);
            this.AuthorisedAppsGroupBox.Controls.Add(this.AuthConfCheckBox);
            this.AuthorisedAppsGroupBox.Controls.Add(this.AuthAccomCheckBox);
            this.AuthorisedAppsGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.AuthorisedAppsGroupBox.Location = new System.Drawing.Point(9, 227);
            this.AuthorisedAppsGroupBox.Name = "AuthorisedAppsGroupBox";
            this.AuthorisedAppsGroupBox.Size = new System.Drawing.Size(282, 66);
            this.AuthorisedAppsGroupBox.TabIndex = 12;
            this.AuthorisedAppsGroupBox.TabStop = false;
            this.AuthorisedAppsGroupBox.Text = "User is authorised for :";
            // 
            // CSSCheckBox
            // 
            this.CSSCheckBox.AutoSize = true;
            this.CSSCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CSSCheckBox.Location = new System.Drawing.Point(119, 42);
            this.CSSCheckBox.Name = "CSSCheckBox";
            this.CSSCheckBox.Size = new System.Drawing.Size(47, 17);
            this.CSSCheckBox.TabIndex = 3;
            this.CSSCheckBox.Text = "CSS";
            this.CSSCheckBox.UseVisualStyleBackColor = true;
            // 
            // AuthPOSCheckBox
            // 
            this.AuthPOSCheckBox.AutoSize = true;
            this.AuthPOSCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.AuthPOSCheckBox.Location = new System.Drawing.Point(11, 42);
            this.AuthPOSCheckBox.Name = "AuthPOSCheckBox";
            this.AuthPOSCheckBox.Size = new System.Drawing.Size(48, 17);
            this.AuthPOSCheckBox.TabIndex = 2;
            this.AuthPOSCheckBox.Text = "POS";
            this.AuthPOSCheckBox.UseVisualStyleBackColor = true;
            // 
            // AuthConfCheckBox
            // 
            this.AuthConfCheckBox.AutoSize = true;
            this.AuthConfCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.AuthConfCheckBox.Location = new System.Drawing.Point(119, 19);
            this.AuthConfCheckBox.Name = "AuthConfCheckBox";
            this.AuthConfCheckBox.Size = new System.Drawing.Size(146, 17);
            this.AuthConfCheckBox.TabIndex = 1;
            this.AuthConfCheckBox.Text = "Conference Management";
            this.AuthConfCheckBox.UseVisualStyleBackColor = true;
            // 
            // AuthAccomCheckBox
            // 
            this.AuthAccomCheckBox.AutoSize = true;
            this.AuthAccomCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.AuthAccomCheckBox.Location = new System.Drawing.Point(11, 19);
            this.AuthAccomCheckBox.Name = "AuthAccomCheckBox";
            this.AuthAccomCheckBox.Size = new System.Drawing.Size(102, 17);
            this.AuthAccomCheckBox.TabIndex = 0;
            this.AuthAccomCheckBox.Text = "Accommodation";
            this.AuthAccomCheckBox.UseVisualStyleBackColor = true;
            // 
            // OnlyNumbersLabel
            // 
            this.OnlyNumbersLabel.AutoSize = true;
            this.OnlyNumbersLabel.Location = new System.Drawing.Point(112, 87);
            this.OnlyNumbersLabel.Name = "OnlyNumbersLabel";
            this.OnlyNumbersLabel.Size = new System.Drawing.Size(73, 13);
            this.OnlyNumbersLabel.TabIndex = 12;
            this.OnlyNumbersLabel.Text = "Only Numbers";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(11, 302);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(136, 13);
            this.label6.TabIndex = 13;
            this.label6.Text = "Refresh speed in seconds :";
            // 
            // textBoxRefreshSpeed
            // 
            this.textBoxRefreshSpeed.Location = new System.Drawing.Point(153, 299);
            this.textBoxRefreshSpeed.Name = "textBoxRefreshSpeed";
            this.textBoxRefreshSpeed.Size = new System.Drawing.Size(79, 20);
            this.textBoxRefreshSpeed.TabIndex = 14;
            this.textBoxRefreshSpeed.Leave += new System.EventHandler(this.textBoxRefreshSpeed_Leave);
            // 
            // buttonFingerPrint
            // 
            this.buttonFingerPrint.Location = new System.Drawing.Point(107, 181);
            this.buttonFingerPrint.Name = "buttonFingerPrint";
            this.buttonFingerPrint.Size = new System.Drawing.Size(80, 40);
            this.buttonFingerPrint.TabIndex = 7;
            this.buttonFingerPrint.Text = "Scan Fingerprint";
            this.buttonFingerPrint.UseVisualStyleBackColor = true;
            this.buttonFingerPrint.Click += new System.EventHandler(this.buttonFingerPrint_Click);
            // 
            // CommissionGroupBox
            // 
            this.CommissionGroupBox.Controls.Add(this.commInclExtrasResCbx);
            this.CommissionGroupBox.Controls.Add(this.commInclExtrasConfCbx);
            this.CommissionGroupBox.Controls.Add(this.commDeductCCPercTxb);
            this.CommissionGroupBox.Controls.Add(this.label12);
            this.CommissionGroupBox.Controls.Add(this.commPercOnConfSalesTxb);
            this.CommissionGroupBox.Controls.Add(this.label13);
            this.CommissionGroupBox.Controls.Add(this.label10);
            this.CommissionGroupBox.Controls.Add(this.commPercOnAccomSalesTxb);
            this.CommissionGroupBox.Controls.Add(this.label11);
            this.CommissionGroupBox.Controls.Add(this.label9);
            this.CommissionGroupBox.Controls.Add(this.label8);
            this.CommissionGroupBox.Controls.Add(this.commPercOnPosSalesTxb);
            this.CommissionGroupBox.Controls.Add(this.label7);
            this.CommissionGroupBox.Controls.Add(this.commDeductCC_Cbx);
            this.CommissionGroupBox.Controls.Add(this.commExclTaxesCbx);
            this.CommissionGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CommissionGroupBox.Location = new System.Drawing.Point(9, 375);
            this.CommissionGroupBox.Name = "CommissionGroupBox";
            this.CommissionGroupBox.Size = new System.Drawing.Size(281, 97);
            this.CommissionGroupBox.TabIndex = 13;
            this.CommissionGroupBox.TabStop = false;
            this.CommissionGroupBox.Text = "Specify employee commission :";
            // 
            // commInclExtrasResCbx
            // 
            this.commInclExtrasResCbx.AutoSize = true;
            this.commInclExtrasResCbx.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.commInclExtrasResCbx.Location = new System.Drawing.Point(72, 123);
            this.commInclExtrasResCbx.Name = "commInclExtrasResCbx";
            this.commInclExtrasResCbx.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.commInclExtrasResCbx.Size = new System.Drawing.Size(185, 17);
            this.commInclExtrasResCbx.TabIndex = 27;
            this.commInclExtrasResCbx.Text = "Include extras on accommodation";
            this.commInclExtrasResCbx.UseVisualStyleBackColor = true;
            this.commInclExtrasResCbx.Visible = false;
            // 
            // commInclExtrasConfCbx
            // 
            this.commInclExtrasConfCbx.AutoSize = true;
            this.commInclExtrasConfCbx.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.commInclExtrasConfCbx.Location = new System.Drawing.Point(93, 172);
            this.commInclExtrasConfCbx.Name = "commInclExtrasConfCbx";
            this.commInclExtrasConfCbx.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.commInclExtrasConfCbx.Size = new System.Drawing.Size(164, 17);
            this.commInclExtrasConfCbx.TabIndex = 26;
            this.commInclExtrasConfCbx.Text = "Include extras on conference";
            this.commInclExtrasConfCbx.UseVisualStyleBackColor = true;
            this.commInclExtrasConfCbx.Visible = false;
            // 
            // commDeductCCPercTxb
            // 
            this.commDeductCCPercTxb.Enabled = false;
            this.commDeductCCPercTxb.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.commDeductCCPercTxb.Location = new System.Drawing.Point(203, 46);
            this.commDeductCCPercTxb.Name = "commDeductCCPercTxb";
            this.commDeductCCPercTxb.Size = new System.Drawing.Size(54, 20);
            this.commDeductCCPercTxb.TabIndex = 17;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label12.Location = new System.Drawing.Point(260, 149);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(15, 13);
            this.label12.TabIndex = 25;
            this.label12.Text = "%";
            this.label12.Visible = false;
            // 
            // commPercOnConfSalesTxb
            // 
            this.commPercOnConfSalesTxb.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.commPercOnConfSalesTxb.Location = new System.Drawing.Point(203, 146);
            this.commPercOnConfSalesTxb.Name = "commPercOnConfSalesTxb";
            this.commPercOnConfSalesTxb.Size = new System.Drawing.Size(54, 20);
            this.commPercOnConfSalesTxb.TabIndex = 23;
            this.commPercOnConfSalesTxb.Visible = false;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label13.Location = new System.Drawing.Point(27, 149);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(170, 13);
            this.label13.TabIndex = 24;
            this.label13.Text = "Commission on conference sales : ";
            this.label13.Visible = false;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label10.Location = new System.Drawing.Point(260, 100);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(15, 13);
            this.label10.TabIndex = 22;
            this.label10.Text = "%";
            this.label10.Visible = false;
            // 
            // commPercOnAccomSalesTxb
            // 
            this.commPercOnAccomSalesTxb.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.commPercOnAccomSalesTxb.Location = new System.Drawing.Point(203, 97);
            this.commPercOnAccomSalesTxb.Name = "commPercOnAccomSalesTxb";
            this.commPercOnAccomSalesTxb.Size = new System.Drawing.Size(54, 20);
            this.commPercOnAccomSalesTxb.TabIndex = 20;
            this.commPercOnAccomSalesTxb.Visible = false;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label11.Location = new System.Drawing.Point(6, 100);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(191, 13);
            this.label11.TabIndex = 21;
            this.label11.Text = "Commission on accommodation sales : ";
            this.label11.Visible = false;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label9.Location = new System.Drawing.Point(260, 74);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(15, 13);
            this.label9.TabIndex = 19;
            this.label9.Text = "%";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label8.Location = new System.Drawing.Point(260, 49);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(15, 13);
            this.label8.TabIndex = 18;
            this.label8.Text = "%";
            // 
            // commPercOnPosSalesTxb
            // 
            this.commPercOnPosSalesTxb.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.commPercOnPosSalesTxb.Location = new System.Drawing.Point(203, 71);
            this.commPercOnPosSalesTxb.Name = "commPercOnPosSalesTxb";
            this.commPercOnPosSalesTxb.Size = new System.Drawing.Size(54, 20);
            this.commPercOnPosSalesTxb.TabIndex = 15;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label7.Location = new System.Drawing.Point(63, 74);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(130, 13);
            this.label7.TabIndex = 16;
            this.label7.Text = "Commission on pos sales :";
            // 
            // commDeductCC_Cbx
            // 
            this.commDeductCC_Cbx.AutoSize = true;
            this.commDeductCC_Cbx.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.commDeductCC_Cbx.Location = new System.Drawing.Point(9, 49);
            this.commDeductCC_Cbx.Name = "commDeductCC_Cbx";
            this.commDeductCC_Cbx.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.commDeductCC_Cbx.Size = new System.Drawing.Size(184, 17);
            this.commDeductCC_Cbx.TabIndex = 1;
            this.commDeductCC_Cbx.Text = "Deduct CC fees when calculating";
            this.commDeductCC_Cbx.UseVisualStyleBackColor = true;
            this.commDeductCC_Cbx.CheckedChanged += new System.EventHandler(this.commDeductCC_Cbx_CheckedChanged);
            // 
            // commExclTaxesCbx
            // 
            this.commExclTaxesCbx.AutoSize = true;
            this.commExclTaxesCbx.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.commExclTaxesCbx.Location = new System.Drawing.Point(18, 19);
            this.commExclTaxesCbx.Name = "commExclTaxesCbx";
            this.commExclTaxesCbx.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.commExclTaxesCbx.Size = new System.Drawing.Size(175, 17);
            this.commExclTaxesCbx.TabIndex = 0;
            this.commExclTaxesCbx.Text = "Exclude taxes when calculating";
            this.commExclTaxesCbx.UseVisualStyleBackColor = true;
            // 
            // buttonDashboardSetup
            // 
            this.buttonDashboardSetup.Location = new System.Drawing.Point(21, 181);
            this.buttonDashboardSetup.Name = "buttonDashboardSetup";
            this.buttonDashboardSetup.Size = new System.Drawing.Size(80, 40);
            this.buttonDashboardSetup.TabIndex = 15;
            this.buttonDashboardSetup.Text = "Dashboard Setup";
            this.buttonDashboardSetup.UseVisualStyleBackColor = true;
            this.buttonDashboardSetup.Click += new System.EventHandler(this.buttonDashboardSetup_Click);
            // 
            // FloatCheckBox
            // 
            this.FloatCheckBox.AutoSize = true;
            this.FloatCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.FloatCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FloatCheckBox.Location = new System.Drawing.Point(14, 325);
            this.FloatCheckBox.Name = "FloatCheckBox";
            this.FloatCheckBox.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.FloatCheckBox.Size = new System.Drawing.Size(85, 17);
            this.FloatCheckBox.TabIndex = 16;
            this.FloatCheckBox.Text = "Float Control";
            this.FloatCheckBox.UseVisualStyleBackColor = true;
            // 
            // TimeAndAttendanceCheckbox
            // 
            this.TimeAndAttendanceCheckbox.AutoSize = true;
            this.TimeAndAttendanceCheckbox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.TimeAndAttendanceCheckbox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TimeAndAttendanceCheckbox.Location = new System.Drawing.Point(105, 325);
            this.TimeAndAttendanceCheckbox.Name = "TimeAndAttendanceCheckbox";
            this.TimeAndAttendanceCheckbox.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.TimeAndAttendanceCheckbox.Size = new System.Drawing.Size(128, 17);
            this.TimeAndAttendanceCheckbox.TabIndex = 17;
            this.TimeAndAttendanceCheckbox.Text = "Time and Attendance";
            this.TimeAndAttendanceCheckbox.UseVisualStyleBackColor = true;
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(11, 350);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(74, 13);
            this.label14.TabIndex = 18;
            this.label14.Text = "Per hour rate :";
            // 
            // HourRateTextBox
            // 
            this.HourRateTextBox.Location = new System.Drawing.Point(91, 347);
            this.HourRateTextBox.Name = "HourRateTextBox";
            this.HourRateTextBox.Size = new System.Drawing.Size(79, 20);
            this.HourRateTextBox.TabIndex = 19;
            // 
            // SuhUser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(298, 515);
            this.Controls.Add(this.HourRateTextBox);
            this.Controls.Add(this.label14);
            this.Controls.Add(this.TimeAndAttendanceCheckbox);
            this.Controls.Add(this.FloatCheckBox);
            this.Controls.Add(this.buttonDashboardSetup);
            this.Controls.Add(this.CommissionGroupBox);
            this.Controls.Add(this.buttonFingerPrint);
            this.Controls.Add(this.textBoxRefreshSpeed);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.textBoxPassword);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.buttonSaveClose);
            this.Controls.Add(this.OnlyNumbersLabel);
            this.Controls.Add(this.checkBox_Active);
            this.Controls.Add(this.textBoxUsername);
            this.Controls.Add(this.AuthorisedAppsGroupBox);
            this.Controls.Add(this.checkBoxSuperUser);
            this.Controls.Add(this.textBoxLastname);
            this.Controls.Add(this.buttonSecurity);
            this.Controls.Add(this.textBoxConfPassword);
            this.Controls.Add(this.textBoxFirstname);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SuhUser";
            this.ShowInTaskbar = true;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Employee";
            this.AuthorisedAppsGroupBox.ResumeLayout(false);
            this.AuthorisedAppsGroupBox.PerformLayout();
            this.CommissionGroupBox.ResumeLayout(false);
            this.CommissionGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
