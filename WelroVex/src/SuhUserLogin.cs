/*
 * Presents a login panel that lists the users allowed to use the current application and checks a
 * chosen user's password. Other code learns the outcome through two static events: a successful
 * login raises callerLoginOK with the user ID, and Quit raises callerLoginQuit. The constructor
 * reads the last login name from a per-venue registry key, builds the controls and fills the user
 * list. SuhUserLoginShow must then be called to size the panel to its form and load the logo, news
 * pane and focus. A login click runs the checks in a fixed order: venue suspension, device
 * licence, input, the lock-screen shortcut, the credential match, an existing session, terms,
 * day-end, float amount, and finally the save of the last login time.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using JalvaVel;
using SharedUtils;
using System.Net;
using LordaliaWCF = JalvaVel.LordaliaWCF;

namespace WelroVex
{
    public class SuhUserLogin : System.Windows.Forms.UserControl
    {
        public delegate void SuhUserLoginOK(int userID);
        /// <summary>
        /// Static, so every subscriber receives the result of any instance; the argument is the
        /// logged-in user's ID.
        /// </summary>
        public static event SuhUserLoginOK callerLoginOK;

        public delegate void SuhUserLoginQuit();
        public static event SuhUserLoginQuit callerLoginQuit;

        private System.Windows.Forms.TextBox SuhTextPassword;
        private System.Windows.Forms.Button SuhLoginButton;
        private System.Windows.Forms.Button SuhQuitButton;
        private System.Windows.Forms.Label SuhPasLabel;
        private System.Windows.Forms.Label SuhMemLabel;
        private System.Windows.Forms.PictureBox SuhMapPictureBox;
        private System.Windows.Forms.Label SuhUserLabel;
        private System.Windows.Forms.Label LoginErrorLabel1;
        private System.Windows.Forms.Label LoginErrorLabel2;
        private System.Windows.Forms.Label SelectVenueLabel;
        private System.Windows.Forms.Label IllegalPasswordLabel;
        private System.Windows.Forms.Label errorprogramlabel;
        private System.Windows.Forms.Label SerialLabel;
        private System.Windows.Forms.ComboBox SuhComboBoxUserName;
        private System.Windows.Forms.Label SelectUserLabel;
        private PictureBox pictureBox1;
        private Label labelAppName;
        private WebBrowser webBrowserNews;
        private PictureBox pictureBoxSupport;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Writable key under the current user, scoped to the active venue ID; it holds the last
        /// login name.
        /// </summary>
        private RegistryKey mRegKey;
        private const string cLoginName = "LoginName";
        private const string cLoginVenue = "LoginVenue";
        private string mLastLoginName = "";
        /// <summary>
        /// Starts at 95 in initialise and is then replaced by the stored venue, and again by
        /// mShowOnlyID when that is positive.
        /// </summary>
        private int mLastVenueID = -1;
        /// <summary>
        /// A positive value forces mLastVenueID to this venue; -1 means no restriction.
        /// </summary>
        private int mShowOnlyID = -1;
        /// <summary>
        /// Captured from the password label and login button after the controls are built.
        /// </summary>
        private string mSerialText = "";
        private string mRegisterText = "";
        private bool mIsConnectedToInternet = false;
        /// <summary>
        /// When true, the user combo is disabled and only mLockScreenUserID's password or the super
        /// password is checked.
        /// </summary>
        private bool mLockScreen = false;
        private int mLockScreenUserID;

        public SuhUserLogin()
        {
            initialise(-1);
        }

        public SuhUserLogin(int pOnlyVenue)
        {
            initialise(pOnlyVenue);
        }

        /// <summary>
        /// The lock fields are set before initialise because doDisplay, called from inside it,
        /// reads mLockScreen.
        /// </summary>
        public SuhUserLogin(bool pLockScreen, int pUserID)
        {
            mLockScreen = pLockScreen;
            mLockScreenUserID = pUserID;
            initialise(-1);
        }

        private void initialise(int pOnlyVenue)
        {
            mShowOnlyID = pOnlyVenue;

            mLastLoginName = "";
            // Default venue used when the registry holds no stored value.
            mLastVenueID = 95;

            mRegKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Lordalia\LO" + SdlCache.ActiveVenueID.ToString() + @"\User", true);
            // OpenSubKey returns null when the key is absent, so it is created; if both fail the
            // registry steps below are skipped.
            if (mRegKey == null) mRegKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Lordalia\LO" + SdlCache.ActiveVenueID.ToString() + @"\User");

            if (mRegKey != null)
            {
                object o;
                o = mRegKey.GetValue(cLoginName);
                if (o != null) mLastLoginName = o.ToString();

                o = mRegKey.GetValue(cLoginVenue);
                // Convert.ToInt32 throws if the stored value is not an integer.
                if (o != null) mLastVenueID = Convert.ToInt32(o.ToString());
            }

            if (mShowOnlyID > 0)
            {
                mLastVenueID = mShowOnlyID;
            }

            // Logs out any current session before the panel is built.
            SdlDB.appLogout();

            InitializeComponent();

            // Must follow InitializeComponent, since the password box is created there; limits
            // input to 20 letters, digits or underscores.
            FennolioValidateText.initialise(SuhTextPassword, 20, "a-z,A-Z,0-9,_", true);

            mSerialText = SuhPasLabel.Text;
            mRegisterText = SuhLoginButton.Text;

            labelAppName.Text = SdlCache.GetAppName(SdlDB.CurrentApp, false);
            // showUsers reads mLastLoginName, so the registry read above has to come first.
            showUsers();
            doDisplay();

            // Stored for loadNews, which runs later from SuhUserLoginShow.
            mIsConnectedToInternet = SdlDB.IsConnectedToInternet();

            ToolTip lToolTip = new ToolTip();
            lToolTip.AutoPopDelay = 5000;
            lToolTip.InitialDelay = 0;
            lToolTip.ReshowDelay = 0;
            lToolTip.ShowAlways = true;
            lToolTip.SetToolTip(pictureBoxSupport, "Click for support");
        }

        private void doDisplay()
        {
            // The combo keeps the name preselected by showUsers; the user just cannot change it.
            if (mLockScreen)
            {
                this.SuhUserLabel.Enabled = false;
                this.SuhComboBoxUserName.Enabled = false;
            }

            // Also called after the serial dialog closes so the label shows the updated value.
            SerialLabel.Text = "s/n : " + SdlDB.DBServer.GetActiveVenue().ExpireValue;
        }

        private void loadLogoPict()
        {
            // Without an active database connection, neither the support icon nor the logo is
            // touched.
            if (SdlDB.Active == false) return;

            // Puts the support icon 20 px left of the password label, bottom-aligned with it; for
            // example, Left 300 and icon width 40 give Left 240.
            pictureBoxSupport.Left = SuhPasLabel.Left - (pictureBoxSupport.Width + 20);
            pictureBoxSupport.Top = SuhPasLabel.Bottom - pictureBoxSupport.Height;
 
            try
            {
                // A missing or unreadable logo file leaves the picture box as designed; load
                // errors are swallowed.
                if (System.IO.File.Exists(Application.StartupPath + "\\Slogo.gif"))
                {
                    SuhMapPictureBox.Image = System.Drawing.Image.FromFile(Application.StartupPath + "\\Slogo.gif");
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Fills the given form from its top-left corner and anchors on all sides, so the panel
        /// resizes with it.
        /// </summary>
        public void SuhUserLoginShow(System.Windows.Forms.Form pForm)
        {
            this.Top = 0;
            this.Left = 0;
            this.Width = pForm.Width;
            this.Height = pForm.Height;
            this.BringToFront();

            this.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            this.Show();

            // Pressing Enter anywhere on the form clicks the login button.
            pForm.AcceptButton = SuhLoginButton;
            pForm.Focus();
            pForm.Select();
            pForm.Activate();

            loadLogoPict();
            loadNews();
            doFocus();
        }

        private void doFocus()
        {
            // An empty combo text means no user is preselected, so focus goes there; otherwise it
            // goes straight to the password.
            if (SuhComboBoxUserName.Text == "")
            {
                this.SuhComboBoxUserName.Focus();
                this.SuhComboBoxUserName.Select();
            }
            else
            {
                this.SuhTextPassword.Focus();
                this.SuhTextPassword.Select();
            }
        }

        /// <summary>
        /// Rebuilds the list from the cached users, keeping active ones whose AuthApps flags
        /// include the current application; Pos checks the Desk flag instead.
        /// </summary>
        public void showUsers()
        {
            SuhComboBoxUserName.Items.Clear();

            foreach (BelraBex.SdlUser lU in SdlCache.Users)
            {
                if (lU.IsActive)
                {
                    if (SdlDB.CurrentApp == BelraBex.Enums.ShAppTypes.Pos)
                    {
                        if ((lU.AuthApps & BelraBex.Enums.ShAppTypes.Desk) == 0)
                            continue;
                    }
                    else
                    {
                        if ((lU.AuthApps & SdlDB.CurrentApp) == 0)
                            continue;
                    }

                    // Users whose password is "POS" in any letter case are left out of the list.
                    if (lU.LoginPassword.ToUpper() != "POS")
                    {
                        SuhComboBoxUserName.Items.Add(lU.LoginName);
                    }

                    // Reselects the last login name saved in the registry, if that user passes the
                    // filters above.
                    if (lU.LoginName == mLastLoginName)
                    {
                        SuhComboBoxUserName.SelectedItem = lU.LoginName;
                    }
                }
            }
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Layout, text and positions come from the resource file through ApplyResources; this
        /// method also wires the Click, KeyDown, MouseUp and DocumentCompleted handlers used below.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhUserLogin));
            this.SuhQuitButton = new System.Windows.Forms.Button();
            this.SuhLoginButton = new System.Windows.Forms.Button();
            this.SuhTextPassword = new System.Windows.Forms.TextBox();
            this.SuhPasLabel = new System.Windows.Forms.Label();
            this.SuhMemLabel = new System.Windows.Forms.Label();
            this.SuhMapPictureBox = new System.Windows.Forms.PictureBox();
            this.SuhUserLabel = new System.Windows.Forms.Label();
            this.LoginErrorLabel1 = new System.Windows.Forms.Label();
            this.LoginErrorLabel2 = new System.Windows.Forms.Label();
            this.SelectVenueLabel = new System.Windows.Forms.Label();
            this.IllegalPasswordLabel = new System.Windows.Forms.Label();
            this.errorprogramlabel = new System.Windows.Forms.Label();
            this.SerialLabel = new System.Windows.Forms.Label();
            this.SuhComboBoxUserName = new System.Windows.Forms.ComboBox();
            this.SelectUserLabel = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.labelAppName = new System.Windows.Forms.Label();
            this.webBrowserNews = new System.Windows.Forms.WebBrowser();
            this.pictureBoxSupport = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.SuhMapPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSupport)).BeginInit();
            this.SuspendLayout();
            // 
            // SuhQuitButton
            // 
            resources.ApplyResources(this.SuhQuitButton, "SuhQuitButton");
            this.SuhQuitButton.BackColor = System.Drawing.SystemColors.Control;
            this.SuhQuitButton.Name = "SuhQuitButton";
            this.SuhQuitButton.UseVisualStyleBackColor = false;
            this.SuhQuitButton.Click += new System.EventHandler(this.SuhQuitButton_Click);
            // 
            // SuhLoginButton
            // 
            resources.ApplyResources(this.SuhLoginButton, "SuhLoginButton");
            this.SuhLoginButton.BackColor = System.Drawing.SystemColors.Control;
            this.SuhLoginButton.Name = "SuhLoginButton";
            this.SuhLoginButton.UseVisualStyleBackColor = false;
            this.SuhLoginButton.Click += new System.EventHandler(this.SuhLoginButton_Click);
            // 
            // SuhTextPassword
            // 
            resources.ApplyResources(this.SuhTextPassword, "SuhTextPassword");
            this.SuhTextPassword.Name = "SuhTextPassword";
            this.SuhTextPassword.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SuhTextPassword_KeyDown);
            // 
            // SuhPasLabel
            // 
            resources.ApplyResources(this.SuhPasLabel, "SuhPasLabel");
            this.SuhPasLabel.BackColor = System.Drawing.Color.Silver;
            this.SuhPasLabel.ForeColor = System.Drawing.Color.Black;
            this.SuhPasLabel.Name = "SuhPasLabel";
            // 
            // SuhMemLabel
            // 
            resources.ApplyResources(this.SuhMemLabel, "SuhMemLabel");
            this.SuhMemLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(92)))), ((int)(((byte)(132)))));
            this.SuhMemLabel.ForeColor = System.Drawing.SystemColors.Window;
            this.SuhMemLabel.Name = "SuhMemLabel";
            // 
            // SuhMapPictureBox
            // 
            resources.ApplyResources(this.SuhMapPictureBox, "SuhMapPictureBox");
            this.SuhMapPictureBox.BackColor = System.Drawing.Color.Transparent;
            this.SuhMapPictureBox.Name = "SuhMapPictureBox";
            this.SuhMapPictureBox.TabStop = false;
            // 
            // SuhUserLabel
            // 
            resources.ApplyResources(this.SuhUserLabel, "SuhUserLabel");
            this.SuhUserLabel.BackColor = System.Drawing.Color.Silver;
            this.SuhUserLabel.ForeColor = System.Drawing.Color.Black;
            this.SuhUserLabel.Name = "SuhUserLabel";
            // 
            // LoginErrorLabel1
            // 
            resources.ApplyResources(this.LoginErrorLabel1, "LoginErrorLabel1");
            this.LoginErrorLabel1.Name = "LoginErrorLabel1";
            // 
            // LoginErrorLabel2
            // 
            resources.ApplyResources(this.LoginErrorLabel2, "LoginErrorLabel2");
            this.LoginErrorLabel2.Name = "LoginErrorLabel2";
            // 
            // SelectVenueLabel
            // 
            resources.ApplyResources(this.SelectVenueLabel, "SelectVenueLabel");
            this.SelectVenueLabel.Name = "SelectVenueLabel";
            // 
            // IllegalPasswordLabel
            // 
            resources.ApplyResources(this.IllegalPasswordLabel, "IllegalPasswordLabel");
            this.IllegalPasswordLabel.Name = "IllegalPasswordLabel";
            // 
            // errorprogramlabel
            // 
            resources.ApplyResources(this.errorprogramlabel, "errorprogramlabel");
            this.errorprogramlabel.Name = "errorprogramlabel";
            // 
            // SerialLabel
            // 
            resources.ApplyResources(this.SerialLabel, "SerialLabel");
            this.SerialLabel.Name = "SerialLabel";
            this.SerialLabel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.SerialLabel_MouseUp);
            // 
            // SuhComboBoxUserName
            // 
            resources.ApplyResources(this.SuhComboBoxUserName, "SuhComboBoxUserName");
            this.SuhComboBoxUserName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.SuhComboBoxUserName.Name = "SuhComboBoxUserName";
            // 
            // SelectUserLabel
            // 
            resources.ApplyResources(this.SelectUserLabel, "SelectUserLabel");
            this.SelectUserLabel.Name = "SelectUserLabel";
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(92)))), ((int)(((byte)(132)))));
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // labelAppName
            // 
            this.labelAppName.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.labelAppName, "labelAppName");
            this.labelAppName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(92)))), ((int)(((byte)(132)))));
            this.labelAppName.Name = "labelAppName";
            // 
            // webBrowserNews
            // 
            resources.ApplyResources(this.webBrowserNews, "webBrowserNews");
            this.webBrowserNews.Name = "webBrowserNews";
            this.webBrowserNews.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.webBrowserNews_DocumentCompleted);
            // 
            // pictureBoxSupport
            // 
            resources.ApplyResources(this.pictureBoxSupport, "pictureBoxSupport");
            this.pictureBoxSupport.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBoxSupport.Name = "pictureBoxSupport";
            this.pictureBoxSupport.TabStop = false;
            this.pictureBoxSupport.Click += new System.EventHandler(this.pictureBoxSupport_Click);
            // 
            // SuhUserLogin
            // 
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.pictureBoxSupport);
            this.Controls.Add(this.webBrowserNews);
            this.Controls.Add(this.labelAppName);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.SuhComboBoxUserName);
            this.Controls.Add(this.SerialLabel);
            this.Controls.Add(this.SuhMemLabel);
            this.Controls.Add(this.SuhUserLabel);
            this.Controls.Add(this.SuhQuitButton);
            this.Controls.Add(this.SuhLoginButton);
            this.Controls.Add(this.SuhTextPassword);
            this.Controls.Add(this.SuhPasLabel);
            this.Controls.Add(this.SuhMapPictureBox);
            this.Controls.Add(this.SelectUserLabel);
            this.Controls.Add(this.errorprogramlabel);
            this.Controls.Add(this.IllegalPasswordLabel);
            this.Controls.Add(this.SelectVenueLabel);
            this.Controls.Add(this.LoginErrorLabel2);
            this.Controls.Add(this.LoginErrorLabel1);
            resources.ApplyResources(this, "$this");
            this.Name = "SuhUserLogin";
            ((System.ComponentModel.ISupportInitialize)(this.SuhMapPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSupport)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private void SuhLoginButton_Click(object sender, System.EventArgs e)
        {
            // Disabled first so Enter cannot start a second attempt; PerformClick does nothing on
            // a disabled button. Every failure path re-enables it, but a successful login does
            // not.
            this.SuhLoginButton.Enabled = false;

            string lMessage = "";
            // The suspension message, if any, is appended after two line breaks to the localised
            // "function unavailable" text.
            if (SdlDB.DBServer.IsVenueSuspended(ref lMessage))
            {
                if (lMessage.Length > 0)
                {
                    MessageBox.Show(this, string.Format(SdlResources.getValue("strFuncAvail"), "\n\n" + lMessage), "Lordalia");
                }
                else
                {
                    MessageBox.Show(this, string.Format(SdlResources.getValue("strFuncAvail"), ""), "Lordalia");
                }
                this.SuhLoginButton.Enabled = true;
                return;
            }

            // Licence/device check; MayRunApp shows its own message on refusal.
            if (MayRunApp() == false)
            {
                this.SuhLoginButton.Enabled = true;
                return;
            }

            if (!inputOK())
            {
                this.SuhLoginButton.Enabled = true; 
                return;
            }

            string superPass = SdlDB.getSuperPassword();

            // Compares the untrimmed password, unlike the normal path. If no cached user has
            // mLockScreenUserID, control falls through to the normal login below.
            if (mLockScreen)
            {
                var lUser = SdlCache.Users.FirstOrDefault(U => U.UserID == mLockScreenUserID);
                if (lUser != null)
                {
                    if ((SuhTextPassword.Text == superPass) || (lUser.LoginPassword == SuhTextPassword.Text))
                    {
                        if (callerLoginOK != null) callerLoginOK(mLockScreenUserID);
                        return;
                    }
                    else
                    {
                        MessageBox.Show(this, LoginErrorLabel1.Text + "\n" + LoginErrorLabel2.Text, "Lordalia Login", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        doFocus();
                        this.SuhLoginButton.Enabled = true;
                        return;
                    }
                }
            }

            // Trimmed back into the box, so later super-password comparisons use the trimmed text.
            SuhTextPassword.Text = SuhTextPassword.Text.Trim();

            // A nonzero result is the matched user's ID; zero means no match.
            int lResult = SdlCache.UserExist(SuhComboBoxUserName.Text, SuhTextPassword.Text);
            if (lResult != 0)
            {
                // Constructed only for its constructor's effect; the instance is not kept.
                new SdlCache(false);

                SdlCache.ActivateUser(lResult);

                
                // Another session for this user and application prompts; Yes calls LogIn, No
                // abandons the attempt.
                if (SdlDB.DBServer.IsUserLoggedOn(lResult, SdlDB.CurrentApp))
                {
                    if (MessageBox.Show(this,
                        "User (" + SdlCache.ActiveUser.Firstname + " " + SdlCache.ActiveUser.Lastname + ") is already logged in.\n\nDo you want to log in with this user in anyway ?",
                        "Lordalia", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        SdlDB.DBServer.LogIn(lResult, SdlDB.CurrentApp);
                    }
                    else
                    {
                        this.SuhLoginButton.Enabled = true;
                        return;
                    }
                }

                // Super-password logins skip the terms check and the day-end check, and DoSave
                // false skips the final save of LastLogin.
                if (SuhTextPassword.Text == superPass)
                {
                    SdlCache.ActiveUser.DoSave = false;
                    SdlCache.ActiveUser.IsSuperUser = true;
                }

                else if (!SdlCache.ActiveUser.TCsAccepted)
                {
                    var lTermsAndConditions = new TermsAndConditions(TermsAndConditions.cLogin);
                    lTermsAndConditions.ShowDialog(this);
                    // Declining the terms stops the login; acceptance is only set on the cached
                    // user here and persisted by the save at the end.
                    if (!lTermsAndConditions.mTCsAccepted)
                    {
                        this.SuhLoginButton.Enabled = true;
                        return;
                    }
                    else
                    {
                        SdlCache.ActiveUser.TCsAccepted = true;
                    }
                }

                if ((SuhTextPassword.Text != superPass) && (SdlDB.DBServer.MustPerformDayEnd()))
                {
                    // A user who may run a day-end and may log in is asked to run it now; OK opens
                    // the day-end dialog and ends this attempt, while Cancel lets the login
                    // continue.
                    if ((SdlCache.ActiveUserMayExecute(BelraBex.Enums.ShMethods.PerformDayEnd)) &&
                        (SdlCache.ActiveUserMayExecute(BelraBex.Enums.ShMethods.MayLogin)))
                    {
                        // The date shown is the system date minus the venue's forced day-end
                        // interval, e.g. 3 days back for an interval of 3.
                        DateTime lLastDayEnd = SdlCache.ActiveSystemDate.AddDays(-SdlCache.ActiveVenueForceDayEndDays);

                        if (MessageBox.Show(
                            "Please perform a day-end for " + lLastDayEnd.ToString("dd MMM yyyy") + ".\n" +
                            "Only users authorised to perform this action will be able to\n" +
                            "work on the system until day-end is performed",
                            "Lordalia",
                            MessageBoxButtons.OKCancel,
                            MessageBoxIcon.Warning) != DialogResult.Cancel
                            )
                        {
                            ZenviDex.SuhDayEndAnalysis lDayEnd = new ZenviDex.SuhDayEndAnalysis(false);
                            lDayEnd.ShowDialog();
                            this.SuhLoginButton.Enabled = true;
                            return;
                        }
                    }
                    else
                    {
                        // Any other user is blocked until an authorised user performs the day-end.
                        MessageBox.Show(
                            "The system has been locked. You are required to perform a day-end before continuing. A user who is authorised for Security Setting #114 & who may perform a day end is required to log in to perform this function.",
                            "Lordalia",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                        this.SuhLoginButton.Enabled = true;
                        return;
                    }

                }

                if (mRegKey != null)
                {
                    // Saved as the login name for next time, when showUsers preselects it.
                    mLastLoginName = SdlCache.ActiveUser.LoginName;
                    mRegKey.SetValue(cLoginName, mLastLoginName);
                }

                if (callerLoginOK != null)
                {
                    // The float prompt only runs when a login handler is subscribed; cancelling it
                    // aborts the login before the event fires.
                    if (!getFloat())
                    {
                        this.SuhLoginButton.Enabled = true;
                        return;
                    }
                    // Raised before LastLogin is set and saved below.
                    callerLoginOK(lResult);
                }

                SdlCache.ActiveUser.LastLogin = System.DateTime.Now;
                if (SdlCache.ActiveUser.DoSave)
                {
                    BelraBex.SdlUser lUser = SdlCache.ActiveUser;
                    // SaveUser may return an updated record by ref, which replaces the cached user
                    // only on success.
                    if (SdlDB.DBServer.SaveUser(ref lUser))
                    {
                        SdlCache.ActiveUser = lUser;
                    }
                }

            }

            else
            {
                // Shows the two error label texts as one message and returns focus via doFocus.
                MessageBox.Show(this, LoginErrorLabel1.Text + "\n" + LoginErrorLabel2.Text, "Lordalia Login", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                doFocus();
                this.SuhLoginButton.Enabled = true;
            }
        }

        private bool getFloat()
        {
            // Prompts only for users under float control whose float is zero or negative and who
            // have no outstanding cash-ups; otherwise returns true without asking.
            if (SdlCache.ActiveUser.FloatControl && 
                SdlCache.ActiveUser.FloatAmount <= 0 &&
                !SharedUtils.SuhCashUp.AnyOutstandingCashups(SdlCache.ActiveUser.UserID))
            {
                SuhAmountTendered lForm = new SuhAmountTendered("Float Amount",SuhAmountTendered.FormType.Amount, 0, true);
                lForm.ShowDialog(this);
                // A zero or negative entry, or closing the dialog without an amount, counts as a
                // refusal.
                if (lForm.Amount > 0)
                {
                    SdlCache.ActiveUser.FloatAmount = lForm.Amount;
                }
                else
                    return false;
            }
            return true;
        }

        private bool inputOK()
        {
            bool lResult = false;

            // A DropDownList combo has empty text only when nothing is selected.
            if (SuhComboBoxUserName.Text == "")
            {
                MessageBox.Show(SelectUserLabel.Text);
                this.SuhComboBoxUserName.Focus();
                this.SuhComboBoxUserName.Select();
                return false;
            }

            // IsName reports its verdict through the ref flag; false shows the illegal-password
            // message and selects the text for retyping.
            FennolioValidate.mFennolioValidate.IsName(this.SuhTextPassword, ref lResult);
            if (!lResult)
            {
                MessageBox.Show(this, IllegalPasswordLabel.Text, "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                this.SuhTextPassword.Focus();
                this.SuhTextPassword.SelectAll();
                return false;
            }

            return lResult;
        }

        private void SuhQuitButton_Click(object sender, System.EventArgs e)
        {
            if( callerLoginQuit != null ) callerLoginQuit();
        }

        private void SuhTextPassword_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Same effect as the form's AcceptButton, set while the box has focus.
            if( e.KeyCode == System.Windows.Forms.Keys.Return ) 
            {
                SuhLoginButton.PerformClick();
            }
        }

        private void loadNews()
        {
            // Fills the area right of the Quit button from the top of SuhMemLabel, leaving 26 px
            // at the bottom.
            webBrowserNews.Top = SuhMemLabel.Top;
            webBrowserNews.Left = SuhQuitButton.Right + 20;
            webBrowserNews.Width = this.Right - SuhQuitButton.Right - 4;
            webBrowserNews.Height = this.Height - webBrowserNews.Top - 26;

            if (mIsConnectedToInternet)
            {
                try
                {
                    // The active venue ID is passed as the query string.
                    string lPage = "https://services.vendor.example/LatestNews.html?" + SdlCache.ActiveVenueID.ToString();
                    WebRequest lRequest = WebRequest.Create(lPage);
                    // A 3 s probe with a throwaway request keeps an unreachable server from
                    // stalling the panel; only a 200 response leads to navigation.
                    lRequest.Timeout = 3000;

                    System.Net.HttpWebResponse lResponse = (System.Net.HttpWebResponse)lRequest.GetResponse();

                    if ((lResponse != null) && (lResponse.StatusCode == HttpStatusCode.OK))
                    {
                        webBrowserNews.Navigate(lPage);
                    }
                }
                catch
                {
                    // Any failure, including a timeout or a non-HTTP response, hides the news
                    // pane; with no internet it stays visible but empty.
                    webBrowserNews.Visible = false;
                }
            }
        }

        private void webBrowserNews_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            webBrowserNews.Refresh();
        }

        /// <summary>
        /// On three named machines the licence check is skipped and login may always proceed.
        /// </summary>
        private bool MayRunApp()
        { 
            if ((System.Environment.MachineName == "DEVBOX-A-PC") ||
                (System.Environment.MachineName == "DEVBOX-B-PC") ||
                (System.Environment.MachineName == "DEVBOX-C-PC"))
                 return true;

            BelraBex.Devices.DeviceExecuteInfo lDevice;
            // Pos registers its device as Desk, matching the filter in showUsers.
            if (SdlDB.CurrentApp == BelraBex.Enums.ShAppTypes.Pos)
            {
                lDevice = SdlDB.InsertNewDevice(BelraBex.Enums.ShAppTypes.Desk);
            }
            else
            {
                lDevice = SdlDB.InsertNewDevice(SdlDB.CurrentApp);
            }

            // A refusal shows the message supplied with the device record.
            if (!lDevice.MayExecute)
            {
                MessageBox.Show(lDevice.ExecuteMessage, "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return false;
            }
            return true;
        }

        private void SerialLabel_MouseUp(object sender, MouseEventArgs e)
        {
            switch (e.Button)
            {
                // Left click opens the serial update dialog, then refreshes the serial label.
                case MouseButtons.Left:
                    var lUpdate = new FennolioUpdateSerial();
                    lUpdate.ShowDialog(this);
                    doDisplay();
                    break;
                
                // Right click asks for the super password and, if accepted, deletes every row of
                // the Devices table that MayRunApp registers into.
                case MouseButtons.Right:
                    var lAllDevices = new FennolioSuperPassword();
                    lAllDevices.ShowDialog(this);
                    if (lAllDevices.passwordAccepted)
                    {
                        SdlDB.DBServer.GetDataSet1("DELETE FROM Devices");
                        MessageBox.Show("All devices have been removed !", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    break;
            }
        }

        private void pictureBoxSupport_Click(object sender, EventArgs e)
        {
            // Opens a support chat link with the system's default handler.
            Process.Start("https://api.whatsapp.com/send?phone=00000000000");

        }
    }
}
