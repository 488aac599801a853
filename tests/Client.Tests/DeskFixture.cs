extern alias JalvaVelClient;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Server.Tests;
using Desk = JalvaVelClient::JalvaVel;

namespace DeskClient.Tests
{
    /// <summary>
    /// The desk client as the program starts it (WelroVex.Program.Start: SdlDB over Lordalia.config, the active venue,
    /// SdlCache) against the server of ServerFixture, with the seeded user admin made active as SuhUserLogin does once its
    /// checks pass: the tests begin behind the login's licence check.
    /// </summary>
    public static class DeskFixture
    {
        private static bool mStarted;

        public static void Start(ServerFixture pServer)
        {
            if (mStarted) return;
            WindowsFormsSynchronizationContext.AutoInstall = false;
            WriteConfig(pServer);
            WelroVex.Program.Start();
            Desk.SdlCache.ActivateUser(Desk.SdlCache.UserExist("admin", "admin"));
            mStarted = true;
        }

        /// <summary>
        /// Behind the login of a main window (ShRESForm) made after Start: the login's callback raised, as SuhUserLogin does
        /// once its checks pass, then the item of the main menu clicked.
        /// </summary>
        public static void OpenFromMenu(Form pMain, string pMenu, string pItem)
        {
            ((Delegate)typeof(WelroVex.SuhUserLogin).GetField("callerLoginOK", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).DynamicInvoke(Desk.SdlCache.ActiveUserID);
            pMain.MainMenuStrip.Items.Cast<ToolStripMenuItem>().Single(M => M.Text == pMenu).DropDownItems.Cast<ToolStripItem>().Single(M => M.Text == pItem).PerformClick();
        }

        /// <summary>
        /// Lordalia.config beside the program (here the test assembly), naming the fixture's server and the reports folder
        /// the client ships beside it (the shipped setting is relative to the program's folder, the working folder SdlDB
        /// sets: under the test runner that is the runner's, so the folder is named in full here).
        /// </summary>
        public static void WriteConfig(ServerFixture pServer)
        {
            Uri lServer = pServer.Host.Description.Endpoints[0].Address.Uri;
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lordalia.config"),
                "<?xml version=\"1.0\" standalone=\"yes\"?>\n<Config xmlns=\"http://tempuri.org/Config.xsd\">\n  <AppSettings DBServerString=\""
                + lServer.Authority + lServer.AbsolutePath + "\" ReportsPath=\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Reports") + "\\\" />\n</Config>\n");
        }
    }
}
