extern alias JalvaVelClient;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Server.Tests;
using Xunit;

namespace DeskClient.Tests
{
    /// <summary>The desk client's start (WelroVex.Program, ShRESForm) under Xvfb against the server host of Server.Tests.</summary>
    [Collection("Server")]
    public class ClientStartTests
    {
        private readonly ServerFixture mFixture;

        public ClientStartTests(ServerFixture pFixture)
        {
            mFixture = pFixture;
        }

        [Fact]
        public void The_main_window_shows_the_login_the_serial_check_refuses_and_behind_it_a_menu_opens_a_form()
        {

            DeskFixture.WriteConfig(mFixture);
            string lName = null, lUsers = null, lMessage = null;
            bool lMenuLocked = false, lMenuLockedAfterLogin = false, lMenuOpenAfterLogin = false, lClicked = false, lClosedByItsButton = false;
            string[] lOpened = null;
            Exception lError = null;
            Thread lThread = new Thread(() =>
            {
                try
                {
                    // The server runs in this process: without this its replies would wait for the blocked window thread.
                    WindowsFormsSynchronizationContext.AutoInstall = false;
                    WelroVex.Program.Start();
                    using (WelroVex.ShRESForm lMain = new WelroVex.ShRESForm())
                    {
                        System.Windows.Forms.Timer lTimer = new System.Windows.Forms.Timer { Interval = 500 };
                        lMain.Shown += (s, e) =>
                        {
                            lName = lMain.Name;
                            lMenuLocked = !lMain.MainMenuStrip.Enabled;
                            ComboBox lUser = (ComboBox)lMain.Controls.Find("SuhComboBoxUserName", true).Single();
                            lUsers = string.Join(",", lUser.Items.Cast<object>());
                            lUser.SelectedItem = "admin";
                            lMain.Controls.Find("SuhTextPassword", true).Single().Text = "admin";
                            Button lLogin = (Button)lMain.Controls.Find("SuhLoginButton", true).Single();
                            lTimer.Start();
                            lMain.BeginInvoke(new Action(lLogin.PerformClick));
                        };
                        // The login's message box (Mono's MessageBoxForm): read and close it; once it is gone, close the main window.
                        lTimer.Tick += (s, e) =>
                        {
                            Form lBox = Application.OpenForms.Cast<Form>().FirstOrDefault(F => F != lMain);
                            if (lBox != null && lMenuOpenAfterLogin)
                            {
                                // the form the menu opened: noted and closed with its own Close button (which only sets DialogResult)
                                lOpened = Application.OpenForms.Cast<Form>().Select(F => F.GetType().Name).ToArray();
                                lTimer.Stop();
                                lClicked = true;
                                ((Button)lBox.Controls.Find("CloseButton", true).Single()).PerformClick();
                            }
                            else if (lBox != null)
                            {
                                FieldInfo lText = lBox.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                                lMessage = lText == null ? lBox.Text : (string)lText.GetValue(lBox);
                                lBox.Close();
                            }
                            else if (lMessage != null && lOpened == null)
                            {
                                lMenuLockedAfterLogin = !lMain.MainMenuStrip.Enabled;
                                // Behind the licence check: the user made active and the login's callback raised, as SuhUserLogin does once its checks pass.
                                int lUserID = JalvaVelClient::JalvaVel.SdlCache.UserExist("admin", "admin");
                                JalvaVelClient::JalvaVel.SdlCache.ActivateUser(lUserID);
                                ((Delegate)typeof(WelroVex.SuhUserLogin).GetField("callerLoginOK", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).DynamicInvoke(lUserID);
                                lMenuOpenAfterLogin = lMain.MainMenuStrip.Enabled;
                                ToolStripMenuItem lContacts = lMain.MainMenuStrip.Items.Cast<ToolStripMenuItem>().Single(M => M.Text == "&Contacts");
                                lMain.BeginInvoke(new Action(() =>
                                {
                                    lContacts.DropDownItems.Cast<ToolStripItem>().Single(M => M.Text == "Contacts search").PerformClick();
                                    // a modal form: the menu's click returns once the form's button has closed it
                                    lClosedByItsButton = lClicked;
                                    lMain.Close();
                                }));
                            }
                        };
                        Application.Run(lMain);
                    }
                }
                catch (Exception ex)
                {
                    lError = ex;
                }
            });
            lThread.SetApartmentState(ApartmentState.STA);
            lThread.Start();
            Assert.True(lThread.Join(TimeSpan.FromMinutes(3)), "the client did not close");
            Assert.Null(lError);

            Assert.Equal("ShRESForm", lName);
            Assert.True(lMenuLocked);
            Assert.Contains("admin", lUsers.Split(','));
            // The seed data holds no serial: the device licence check (MayExecuteApp) refuses the login and the menu stays locked.
            Assert.StartsWith("Serial number not valid for this venue.", lMessage);
            Assert.True(lMenuLockedAfterLogin);
            Assert.True(lMenuOpenAfterLogin);
            Assert.Contains("SuhContactsSearch", lOpened);
            Assert.True(lClosedByItsButton);
        }
    }
}
