using System;
using System.Windows.Forms;
using System.Net;
using System.IO;
using System.Text;
using System.Timers;


using JalvaVel;
using static JalvaVel.SdlDB;
using JalvaVel.LordaliaWCF;

namespace ShSrv2Web
    {
    /// <summary>
    /// Polls the upgrade site on a timer, downloads the upgrade file into the startup folder and
    /// raises events so the host can decide whether to download and whether to run it.
    /// </summary>
    public class cWebVersion
        {

        bool mActive;
        System.Timers.Timer mVersionTimer;
        System.Version mVersion;

        /// <summary>The download folder of the upgrade site; a start or test may point it elsewhere.</summary>
        public static string UpdatesUrl = "https://www.updates.example/download/";

        public delegate void delTextMessages(string msg);
        public event delTextMessages evTextMessages;

        public cWebVersion()
            {
            mVersionTimer = new System.Timers.Timer();
            this.mVersionTimer.Elapsed += new ElapsedEventHandler(this.mVersionTimer_Elapsed);
            this.mVersionTimer.Enabled = false;
            }

        public bool updateVenueSupport()
            {
            // Send some data to bureau
            try
                {
                // Any failure in the request, the lookup or the store is caught and reported as
                // false.
                string sUrl = UpdatesUrl + "ShVerify.asp?pLink=" + SdlCache.ActiveVenueID.ToString() + "&pDateTime=" + DateTime.Now.ToString();
                WebClient webClient = new WebClient();
                BelraBex.SdlVenueInfo venue = DBServer.GetActiveVenue();
                byte[] data = webClient.DownloadData(sUrl);
                // The reply body, trimmed, is taken as the support ID.
                string sId = System.Text.Encoding.ASCII.GetString(data).Trim();
                // Store the support ID locally
                DBServer.UpdateVenueSupport(ref venue, sId);
                }
            catch
                {
                return false;
                }
            return true;
            }

        public bool getWebVersionInfo(out System.Version pVersion, out string upgradeFilename)
            {
            pVersion = new System.Version();
            upgradeFilename = "";

            try
                {
                // Access version info stored on Web server
                HttpWebRequest Wr = (HttpWebRequest)WebRequest.Create(UpdatesUrl + "SlVersion6.asp");
                HttpWebResponse Ws = (HttpWebResponse)Wr.GetResponse();

                if (Ws.StatusCode == HttpStatusCode.OK)
                    {
                    // Yep, access is good. Read the response.
                    Stream strm = Ws.GetResponseStream();
                    Encoding enc = Encoding.GetEncoding("utf-8");
                    StreamReader sr = new StreamReader(strm, enc);
                    char[] cs = new char[512];
                    // A single Read of up to 512 chars; longer or split replies are cut at what
                    // this call returns.
                    int Count = sr.Read(cs, 0, 512);
                    string Str = new string(cs, 0, Count);

                    // Received string has format - Major;Minor;Build;upgradeFilename;Revision
                    string[] xVersion = Str.Split(new Char[] { ';' });

                    // Filename of upgrade file, if it exists
                    upgradeFilename = xVersion[3].Trim();

                    // And returns with received version info
                    pVersion = new Version(
                      Convert.ToInt32(xVersion[0].Trim()),
                      Convert.ToInt32(xVersion[1].Trim()),
                      Convert.ToInt32(xVersion[2].Trim()),
                      Convert.ToInt32(xVersion[4].Trim()));

                    // This keeps the name as the server sent it, before checkForUpgrades applies
                    // any host rename.
                    mUpgradeFilename = upgradeFilename;

                    sr.Close();
                    Ws.Close();
                    }
                }
            catch
                {
                return false;
                }

            return true;
            }

        string mUpgradeFilename = "";
        public string getUpgradeFilename()
            {
            return mUpgradeFilename;
            }

        private bool getUpgradeFile(string upgradeFilename)
            {
            // Download latest files and place it in a local folder
            string URL = UpdatesUrl;

            var waitMsg = new FennolioWaitDiag("Downloading upgrade file (" + upgradeFilename + ")\nPlease wait...", "");

            string fileURL = "";
            try
                {
                // Create a new WebClient instance.
                WebClient myWebClient = new WebClient();

                // Concatenate the domain with the Web resource filename to make the new URL
                fileURL = URL + upgradeFilename;
                string localPath = Path.Combine(Application.StartupPath, upgradeFilename);
                // The file name comes from the server reply, so a name with ".." or a rooted path
                // could resolve outside the startup folder; such a name is refused before anything
                // is downloaded.
                if (!isInsideFolder(Application.StartupPath, localPath))
                    {
                    waitMsg.kill();
                    return false;
                    }
                myWebClient.DownloadFile(fileURL, localPath);
                waitMsg.kill();
                }
            catch
                {
                waitMsg.kill();
                return false;
                }

            // mVersion is set only in activate, so activate must run before a download reaches
            // this line.
            string versionMsg = "Venue is currently on version " + mVersion.Major.ToString() + "." + mVersion.Minor.ToString() + "." + mVersion.Build.ToString() + "." + mVersion.Revision.ToString() + ".\n" +
                "They downloaded upgrade file '" + upgradeFilename + "'.\n";
            JalvaVel.SdlEmailMessage.SendToSupport("Upgrade downloaded", versionMsg, SdlCache.ActiveVenueID, true);

            return true;
            }

        private static bool isInsideFolder(string folder, string path)
            {
            string basePath = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            // The trailing separator on basePath stops "C:\App" from matching "C:\AppOld\x", and
            // the length test rejects the folder itself, so only a path strictly below the folder
            // passes.
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase) && fullPath.Length > basePath.Length;
            }

        public enum eWebCheckUpgrades
            {
            Never = 0,
            Daily = 1,
            Weekly = 2,
            BiMonthly = 3
            }

        /// <summary>
        /// Must be called before checkForUpgrades, which returns false while inactive.
        /// </summary>
        public void activate(System.Version pVersion, eWebCheckUpgrades mode)
            {
            mActive = true;
            mVersion = pVersion;

            switch (mode)
                {
                case eWebCheckUpgrades.Daily:
                    // 86400 seconds in a day
                    // 86400000 milliseconds in a day
                    mVersionTimer.Interval = 86400000;
                    mVersionTimer.Enabled = true;
                    mVersionTimer.Start();
                    break;
                case eWebCheckUpgrades.Weekly:
                    // 7 × 86400000 = 604800000 ms.
                    mVersionTimer.Interval = 604800000;
                    mVersionTimer.Enabled = true;
                    mVersionTimer.Start();
                    break;
                case eWebCheckUpgrades.BiMonthly:
                    // 12 days: 12 × 86400000 = 1036800000 ms.
                    mVersionTimer.Interval = 1036800000;
                    mVersionTimer.Enabled = true;
                    mVersionTimer.Start();
                    break;
                default:
                    // Never only stops the timer; mActive stays true, so manual checks still run.
                    mVersionTimer.Stop();
                    mVersionTimer.Enabled = false;
                    break;
                }
            }

        private void mVersionTimer_Elapsed(object sender, ElapsedEventArgs e)
            {
            // Stopping first keeps a slow check from overlapping the next tick, and restarting
            // afterwards counts the interval from the end of this check.
            mVersionTimer.Stop();
            if (mActive == false)
                {
                return;
                }

            // Check if any updates were made
            System.Version receivedVersion;
            checkForUpgrades(out receivedVersion, false);

            mVersionTimer.Start();
            }

        bool mBusy;

        private void showTextMessage(string strMessage)
            {
            if (evTextMessages != null)
                {
                evTextMessages(strMessage);
                }
            }

        public delegate void delCheckMayDoUpgrade(string upgradeFilename);
        public event delCheckMayDoUpgrade evCheckMayDoUpgrade;

        public delegate Boolean delCheckMayDownload();
        public event delCheckMayDownload evCheckMayDownload;

        public bool shouldUpgrade(Version pVersion)
            {
            // System.Version compares by value here, so any difference counts as an upgrade,
            // whether the server version is newer or older.
            if (pVersion == mVersion)
                {
                return false;
                }

            return true;
            }

        /*
         * Method to check whether machine is running is requesting latest Receiver and Sender versions
         * If version numbers are different, it is assumed there is an upgrade (and files are downloaded).
         * If version are not identical, 2 actions must (optionally) be performed:
         *  1) Download new files
         *  2) Launch the upgrade app (upgrade.exe)
         *  
         * For the host app (pHost flag) the alternative host upgrade file is downloaded.
         * 
         * Host or Receiver apps shoulld not be running when upgrade occurs.
        */
        public bool checkForUpgrades(out System.Version pVersion, bool pHost = false)
            {
            bool result = true;
            pVersion = new System.Version();

            if (mActive == false)
                return false;

            if (mBusy)
                return false;
            // Every return after this point clears mBusy, so a later call can run again; a call
            // made while one is running gets false.
            mBusy = true;

            showTextMessage("Checking for software upgrades...");

            // Get version info from WebServer
            string upgradeFilename = "";
            bool rtnValue = getWebVersionInfo(out pVersion, out upgradeFilename);
            if (rtnValue == false)
                {
                showTextMessage("Could not get version info from Web server.");
                mBusy = false;
                return false;
                }

            if (upgradeFilename.Length > 0)
                {
                // For host app, download alternative file
                if (pHost)
                    {
                    // Replace swaps every case-sensitive "upgrade", so "upgrade6.zip" becomes
                    // "upgradehost6.zip".
                    upgradeFilename = upgradeFilename.Replace("upgrade", "upgradehost");
                    }

                // Version info changed? Let's get the upgrade!
                if (shouldUpgrade(pVersion))
                    {
                    bool mayDo = true;

                    showTextMessage("Upgrade file available...");

                    // Check if it is okay to upgrade (if host is busy with an event, par example, DO NOT DO IT!)
                    if (evCheckMayDownload != null)
                        {
                        // The host app downloads without asking; only the other apps consult
                        // evCheckMayDownload.
                        if (pHost == false)
                            {
                            mayDo = evCheckMayDownload();
                            }
                        }
                    if (mayDo == true)
                        {
                        result = getUpgradeFile(upgradeFilename);
                        if (result == true)
                            {
                            showTextMessage("Upgrade file '" + upgradeFilename + "' downloaded.");
                            // Call the upgrade app via event
                            if (evCheckMayDoUpgrade != null)
                                {
                                evCheckMayDoUpgrade(upgradeFilename);
                                }
                            }
                        else
                            {
                            showTextMessage("Upgrade file could not be downloaded.");
                            }
                        }
                    else
                        {
                        // A refused download reports false without a message, so callers cannot
                        // tell it from a failed one by result alone.
                        result = false;
                        }
                    }
                else
                    {
                    showTextMessage("No software upgrades needed.");
                    }
                }
            else
                {
                // No update
                showTextMessage("No upgrade file available.");
                // An empty file name means no upgrade even if the version differs.
                result = false;
                }

            mBusy = false;
            return result;
            }

        } // End of class
    } // End of namespace
