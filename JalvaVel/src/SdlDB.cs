/*
 * Holds the client's shared static state and helpers. initialise builds the SOAP web-service
 * proxies with a fixed authentication header and reads SemperSHD.config for their URLs; on the
 * desktop it also reads Lordalia.config to build the WCF proxy that DBServer returns. Most other
 * members work through those statics, so the constructor, which sets CurrentApp and calls
 * initialise, must run before DBServer, GuestAPI or SHD2WEB are used. Around that sit SQL literal
 * and field-conversion helpers, database-script import, backup and restore calls, monthly log
 * files and Windows Forms, registry, network and permission utilities. Connection failures are
 * rethrown with a "No Connection could be made..." prefix that CheckServerError recognises before
 * it exits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using BelraBex;
using PMS2WEB = BelraBex.PMS2WEB;
using PMS2EMAIL = LanteLio.PMS2EMAIL;
using Microsoft.Win32;
using static BelraBex.Enums;
using static BelraBex.Structs;
using Newtonsoft.Json;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Management;
using System.Diagnostics;

namespace JalvaVel
{
    using JalvaVel.LordaliaWCF;
    public partial class SdlDB
    {
        #region delegates
        /// <summary>
        /// Signature of evRefreshCalender; the two flags say whether products, bookings or both
        /// need repainting, as appsProductsChanged and appsBookingsChanged pass them.
        /// </summary>
        public delegate void delRefreshCalender(bool products, bool bookings);
        #endregion

        #region private variables

        /// <summary>
        /// Backing store for the Active property only; nothing else in this class reads it.
        /// </summary>
        private static bool mActive = false;
        /// <summary>
        /// Created only on the desktop path of initialise, so it stays null for LordaliaWeb;
        /// IsConnectedToInternet checks for that null.
        /// </summary>
        private static BelraBex.PMS2WEB.PMS2WEB mPMS2WEB;
        /// <summary>
        /// Created at the start of initialise before readSHDConfig runs, because readSHDConfig
        /// assigns its Url from the config file.
        /// </summary>
        private static BelraBex.SHD2WEB.SHD2WEB mSHD2WEB = null;
        /// <summary>
        /// Created lazily by the PMS2EMAIL property on first access, not by initialise.
        /// </summary>
        private static LanteLio.PMS2EMAIL.PMS2EMAIL mPMS2EMAIL = null;
        /// <summary>
        /// Like mSHD2WEB, it must exist before readSHDConfig sets its Url, and WriteLog reads that
        /// Url for GOA and eGuest entries.
        /// </summary>
        private static BelraBex.GuestAPI mGuestAPI = null;
        /// <summary>
        /// Kept with a trailing backslash by the DefaultReportsPath getter, which appends one on
        /// read if it is missing.
        /// </summary>
        private static string mReportsPath = "";
        /// <summary>
        /// Static, so the most recent constructor call decides the mode every later call sees;
        /// ShBOS applies until a constructor runs.
        /// </summary>
        private static ShAppTypes mCurrentApp = ShAppTypes.ShBOS;
        /// <summary>
        /// Stays empty until readSHDConfig finds a LordaliaAPI= line or falls back to a built-in
        /// address.
        /// </summary>
        private static string mLordaliaAPIConnection = "";
        /// <summary>
        /// Initial value is used only when SemperSHD.config has no AccountingInterface= line; the
        /// default file written by createSHDConfig contains none.
        /// </summary>
        private static string mAccountingInterfaceConnection = "https://services.vendor.example/AccountingInterface";

        #endregion

        #region Mail, Support

        public const string SupportEmail = "support@vendor.example";
        public const string DevelopmentEmail = "development@vendor.example";
        public const string ChatBotURL = "https://api.whatsapp.com/send?phone=0000000000";
        
        public const string SMSPassword = "SMS_PASSWORD_PLACEHOLDER";
        public const string SMSUserName = "sms.user@vendor.example";

        public const string SystemOrderNumber = "LORDALIA VARIANCE";

        #endregion

        #region static objects

        /// <summary>
        /// Set only by CreateChannelFactory, so DBServer returns null until readConfiguration or
        /// another caller has built the channel.
        /// </summary>
        private static ILordaliaServer mDBServer = null;

        #endregion

        #region public node related functions

        /// <summary>
        /// Public flag with no reader in this class; callers decide when the calendar repaints.
        /// </summary>
        public static bool RepaintCalendar = true;
        /// <summary>
        /// Set to true by CheckServerError just before Application.Exit, so exception handlers
        /// elsewhere can tell a deliberate shutdown apart.
        /// </summary>
        public static bool IgnoreException = false;

        #endregion

        #region constructor

        /// <summary>
        /// Stores the app type in the static field before initialise runs, because initialise
        /// branches on mCurrentApp; every new instance re-runs the whole setup.
        /// </summary>
        public SdlDB(ShAppTypes pApp)
        {
            mCurrentApp = pApp;
            initialise();
        }

        #endregion

        #region public functions

        /// <summary>
        /// Sets up all shared proxies and configuration for the current app type; the order
        /// matters, as readSHDConfig needs the proxy objects and readConfiguration needs the
        /// working directory set.
        /// </summary>
        public void initialise()
        {
            // Both proxies are created first, on every path, so readSHDConfig can assign their
            // URLs.
            mSHD2WEB = new BelraBex.SHD2WEB.SHD2WEB();
            mGuestAPI = new BelraBex.GuestAPI();

            // The same fixed user id and Base64-encoded password are also used for the PMS2WEB and
            // PMS2EMAIL proxies.
            BelraBex.SHD2WEB.AuthenticationHeader eh = new BelraBex.SHD2WEB.AuthenticationHeader();
            eh.UserID = 1234;
            eh.Password = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("1234"));

            mSHD2WEB.AuthenticationHeaderValue = eh;

            // The web app needs only the SHD config; it skips the desktop UI setup, the PMS2WEB
            // proxy, the registry clean-up and the WCF channel.
            if (mCurrentApp == ShAppTypes.LordaliaWeb)
            {
                readSHDConfig();
            }
            else
            {
                // Makes relative paths such as "Lordalia.config" in readConfiguration and
                // writeToConfig resolve against the program folder rather than wherever the
                // process was started from.
                Directory.SetCurrentDirectory(Application.StartupPath);
                Elegant.Ui.RibbonLicenser.LicenseKey = "LICENSE-KEY-PLACEHOLDER";
                Elegant.Ui.SkinManager.DefaultTheme = Elegant.Ui.EmbeddedTheme.Office;

                // Only the desktop build gets this proxy, which is why mPMS2WEB can be null for
                // LordaliaWeb.
                mPMS2WEB = new PMS2WEB.PMS2WEB();
                PMS2WEB.AuthenticationHeader eph = new PMS2WEB.AuthenticationHeader();
                eph.UserID = 1234;
                eph.Password = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("1234"));
                mPMS2WEB.AuthenticationHeaderValue = eph;

                readSHDConfig();

                // Stops the HTTP stack from sending Expect: 100-continue and waiting for the
                // server's reply before posting a request body.
                ServicePointManager.Expect100Continue = false;
                // Timeout is in milliseconds, so 300000 gives a SOAP call five minutes.
                mPMS2WEB.Timeout = 300000;
                // Removes old per-user and machine-wide registry trees and the ShServer autostart
                // entry; any failure, such as missing rights to HKLM, is swallowed so start-up
                // goes on.
                try
                {
                    RegistryKey key = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Lordalia\\CRM");
                    if (key != null)
                    {
                        Registry.CurrentUser.DeleteSubKeyTree("SOFTWARE\\Lordalia\\CRM");
                    }

                    key = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Lordalia\\User");
                    if (key != null)
                    {
                        Registry.CurrentUser.DeleteSubKeyTree("SOFTWARE\\Lordalia\\User");
                    }

                    key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Lordalia\\INT");
                    if (key != null)
                    {
                        Registry.LocalMachine.DeleteSubKeyTree("SOFTWARE\\Lordalia\\INT");
                    }

                    key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Lordalia\\Server");
                    if (key != null)
                    {
                        Registry.LocalMachine.DeleteSubKeyTree("SOFTWARE\\Lordalia\\Server");
                    }

                    // CreateSubKey opens the Run key or creates it, and DeleteValue with false
                    // does not throw when ShServer is absent.
                    key = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run");
                    if (key != null)
                    {
                        key.DeleteValue("ShServer", false);
                    }
                }
                catch { }

                // Builds the WCF DBServer channel; it throws on failure, so
                // setIEKeyforWebBrowserControl runs only when the configuration could be read.
                readConfiguration();
                setIEKeyforWebBrowserControl();
            }
        }

        /// <summary>
        /// Copies the stream from its current position to the end in 16 KB chunks until Read
        /// returns 0; the input is neither rewound nor disposed here.
        /// </summary>
        public static byte[] SreamToByteArray(Stream input)
        {
            byte[] buffer = new byte[16 * 1024];
            using (MemoryStream ms = new MemoryStream())
            {
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                return ms.ToArray();
            }
        }
      

        /// <summary>
        /// Reads the whole file in one ReadBytes call sized from FileInfo.Length, cast to int.
        /// </summary>
        public static byte[] GetDocumentBytes(string filePath)
        {
            FileInfo FI = new FileInfo(filePath);
            long numBytes = FI.Length;
            FileStream fStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            BinaryReader br = new BinaryReader(fStream);
            byte[] data = br.ReadBytes((int)numBytes);

            br.Close();
            fStream.Close();
            fStream.Dispose();

            return data;
        }

        /// <summary>
        /// Reads the port from the name of a "*.port" file in the program folder, so "2525.port"
        /// gives 2525; with no such file, a name that does not parse, or any error, it returns 587.
        /// </summary>
        public static int EmailAPIPort()
        {
            int port = 587;

            try
            {
                System.IO.DirectoryInfo d = new System.IO.DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                FileInfo[] files = d.GetFiles("*.port");
                if (files != null && files.Length > 0)
                {
                    // TryParse sets port to 0 when it fails, so the default has to be put back
                    // explicitly.
                    if (!int.TryParse(files[0].Name.Replace(".port", ""), out port))
                        port = 587;
                }
            }
            catch { port = 587; }
            return port;
        }

        /// <summary>
        /// Returns a new array on each call, so callers may change their copy; index 0 is
        /// "Undefined".
        /// </summary>
        public static string[] GetVenueTypes()
        {
            string[] types = {
                "Undefined",
                "Activities",
                "ApartHotel",
                "Apartment",
                "B&B",
                "Backpacker",
                "Boatel",
                "Boutique",
                "Boutique Hotel",
                "Bungalow",
                "Cabin",
                "Campground",
                "Capsule Hotel",
                "Caravan Park",
                "Castle",
                "Chalet",
                "Charm hotel",
                "Condominium",
                "Country house",
                "Cruise",
                "Efficiency / studio",
                "Ferry",
                "Game Lodge",
                "Guest farm",
                "Guest House",
                "Guest house limited service",
                "Holiday Home",
                "Holiday resort",
                "Homestay",
                "Hostel",
                "Hotel",
                "Inn",
                "Japanese - style Business Hotel",
                "Lodge",
                "Love Hotel",
                "Manor",
                "Meeting resort",
                "Mobile - home",
                "Monastery",
                "Motel",
                "Pension",
                "Ranch",
                "Recreational vehicle park",
                "Residential apartment",
                "Resort",
                "Riad",
                "Ryokan",
                "Sailing ship",
                "Self Catering",
                "Self catering accommodation",
                "Tent",
                "Vacation home",
                "Villa",
                "Wildlife reserve"

            };

            return types;
        }

        /// <summary>
        /// Greys out the grid by giving cells, selection, headers and rows the same grey foreground
        /// and control background, so a selected cell looks no different from the rest.
        /// </summary>
        public static void DisableDataGrid(ref DataGridView pDataGridView)
        {
            Color ForeColor = SystemColors.GrayText;
            Color BackColor = SystemColors.Control;

            pDataGridView.ForeColor = ForeColor;

            pDataGridView.DefaultCellStyle.BackColor = BackColor;
            pDataGridView.DefaultCellStyle.ForeColor = ForeColor;
            pDataGridView.DefaultCellStyle.SelectionBackColor = BackColor;
            pDataGridView.DefaultCellStyle.SelectionForeColor = ForeColor;

            pDataGridView.ColumnHeadersDefaultCellStyle.BackColor = BackColor;
            pDataGridView.ColumnHeadersDefaultCellStyle.ForeColor = ForeColor;
            pDataGridView.RowsDefaultCellStyle.BackColor = BackColor;
            pDataGridView.RowsDefaultCellStyle.ForeColor = ForeColor;

            pDataGridView.ReadOnly = true;
            // Header visual styles have to be switched off, or the ColumnHeadersDefaultCellStyle
            // colours set above are not shown.
            pDataGridView.EnableHeadersVisualStyles = false;

            pDataGridView.Enabled = false;
        }

        /// <summary>
        /// Imports update scripts into SsScripts from UpdateDB.xml and UpdateDB.json in pPath and,
        /// when the JSON import stores any, loads and runs the scripts; pDoRestart reports that a
        /// run took place.
        /// </summary>
        public static void UpdateDBScripts(int pVenueID, string pPath, out bool pDoRestart)
        {
            pDoRestart = false;
            string fileName = string.Empty;

            //First time logic
            try { DBServer.SetDataSet1("IF COL_LENGTH('SsScripts','ReplicationOnly') IS NULL BEGIN EXEC SP_RENAME 'SsScripts.StopOnError', 'ReplicationOnly', 'COLUMN'; ALTER TABLE SsScripts DROP DF_SsScripts_RunMetaUpdate; ALTER TABLE SsScripts DROP DF_SsScripts_TransactionIdent; ALTER TABLE SsScripts DROP COLUMN RunMetaUpdate; ALTER TABLE SsScripts DROP COLUMN ProgramVersion; ALTER TABLE SsScripts DROP COLUMN TransactionIdent; END"); }
            catch { }
            // When the table has no row with ScriptID 0 it is emptied, so the imports below start
            // from a clean table.
            if (DBServer.CountRows("SsScripts", "WHERE ScriptID=0") <= 0)
            {
                DBServer.SetDataSet1("DELETE FROM SsScripts");
            }

            // pPath is concatenated directly, so it must end with a path separator.
            fileName = pPath + "UpdateDB.xml";
            if (File.Exists(fileName))
            {
                // The XML import only stores scripts; its result is not used, so on its own it
                // never leads to paintScripts.
                readXml(fileName);
            }

            // Replace changes every "xml" in the path, turning ".../UpdateDB.xml" into
            // ".../UpdateDB.json".
            fileName = fileName.Replace("xml", "json");
            if (File.Exists(fileName))
            {
                if (readJson(fileName))
                {
                    // pDoRestart is still false at this point, so the result of paintScripts
                    // becomes the output.
                    bool doRestart = paintScripts(pVenueID);
                    // Restart if not already
                    if (pDoRestart == false)
                        pDoRestart = doRestart;
                }
            }
        }

        /// <summary>
        /// Walks the XML reader once; each node with attributes starts a new script and takes its
        /// "id", and the child elements fill it in, for example &lt;script
        /// id="5"&gt;&lt;script_name/&gt;&lt;replication_only/&gt;&lt;sql_script/&gt;&lt;/script&gt;.
        /// </summary>
        private static bool readXml(string pPath)
        {
            int count = 0;
            XmlReader reader = XmlReader.Create(pPath);

            DBScriptInfo lScript = new DBScriptInfo();
            while (reader.Read())
            {
                if (reader.HasAttributes)
                {
                    lScript = new DBScriptInfo();
                    lScript.mScriptID = Convert.ToInt32(reader.GetAttribute("id"));
                }

                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        case "script_name": lScript.mName = reader.ReadString(); break;
                        case "replication_only": lScript.mReplicationOnly = Convert.ToBoolean(reader.ReadString()); break;
                        // The script is saved when sql_script is read, so name and
                        // replication_only must come before it in the file or the saved row lacks
                        // them.
                        case "sql_script": lScript.mScript = reader.ReadString(); count += saveToDB(lScript); break;
                    }
                }
            }

            reader.Close();
            // True when at least one sql_script element was passed to saveToDB, whether or not the
            // row already existed.
            return count > 0;
        }

        /// <summary>
        /// Deserialises the file as a JSON array of DBScriptInfo and stores each; a deserialise
        /// error propagates to UpdateDB.
        /// </summary>
        private static bool readJson(string pPath)
        {
            int count = 0;

            using (StreamReader r = new StreamReader(pPath))
            {
                string json = r.ReadToEnd();
                List<DBScriptInfo> lst = JsonConvert.DeserializeObject<List<DBScriptInfo>>(json);

                foreach (DBScriptInfo script in lst)
                {
                    count += saveToDB(script);
                }
            }

            return count > 0;
        }

        /// <summary>
        /// Inserts the script only when no row with its ScriptID exists, so importing the same file
        /// again leaves existing rows untouched; returns 1 per statement sent.
        /// </summary>
        private static int saveToDB(DBScriptInfo pScript)
        {
            int retVal = 0;
            string sqlstr;

            try
            {
                // The name is cut to 50 characters before it is written to the Name column.
                if (pScript.mName.Length > 50) pScript.mName = pScript.mName.Substring(0, 50);
                // Name and script text double every apostrophe so they stay inside their quoted
                // SQL literals; SQLBoolean writes the flag as 1 or 0.
                sqlstr = "IF NOT EXISTS (SELECT * FROM SsScripts WHERE ScriptID=" + pScript.mScriptID.ToString() + ") "
                       + "BEGIN "
                        + "INSERT INTO SsScripts (ScriptID,Name,ReplicationOnly,Script) "
                       + "VALUES ('" + SQLSetIdStr(pScript.mScriptID) + "'," + "'" + pScript.mName.Replace("'", "''") + "'," + "'" + SQLBoolean(pScript.mReplicationOnly) + "'," + "'" + pScript.mScript.Replace("'", "''") + "')"
                       + " END";

                DBServer.SetDataSet1(sqlstr);
                retVal = 1;
            }
            catch (Exception ex)
            {
                // Wraps the error while keeping its message, so one failing insert aborts the rest
                // of the import.
                throw new Exception(ex.Message, ex);
            }

            return retVal;
        }

        /// <summary>
        /// Loads the stored scripts and runs them for the venue; a failed run shows an error and
        /// exits the application; returns true whenever any scripts were loaded.
        /// </summary>
        private static bool paintScripts(int pVenueID)
        {
            SdlDBScripts scripts = new SdlDBScripts();
            if (DBServer.LoadScripts(ref scripts) > 0)
            {
                if (!DBServer.ExecuteScripts(ref scripts, pVenueID))
                {
                    MessageBox.Show("Could not run MetaUpdate on database...", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Application.Exit();
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Writes a FEATURE_BROWSER_EMULATION value for this executable's name in HKLM, choosing
        /// the Wow6432Node branch on 64-bit Windows; missing key or any error leaves things as they
        /// are.
        /// </summary>
        private void setIEKeyforWebBrowserControl()
        {
            RegistryKey BrowserKey = null;

            try
            {
                String appName = System.Diagnostics.Process.GetCurrentProcess().ProcessName + ".exe";

                if (Is64bitOS())
                {
                    BrowserKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\\\Wow6432Node\\\\Microsoft\\\\Internet Explorer\\\\MAIN\\\\FeatureControl\\\\FEATURE_BROWSER_EMULATION", RegistryKeyPermissionCheck.ReadWriteSubTree);
                }
                else
                {
                    BrowserKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\\\Microsoft\\\\Internet Explorer\\\\Main\\\\FeatureControl\\\\FEATURE_BROWSER_EMULATION", RegistryKeyPermissionCheck.ReadWriteSubTree);
                }

                if (BrowserKey == null)
                    return;

                // Convert.ToString gives an empty string when no value exists yet, so a first run
                // always reaches SetValue.
                String data = Convert.ToString(BrowserKey.GetValue(appName));
                int keyvalue = 11001;

                #region possible value descriptions
                //FEATURE_BROWSER_EMULATION: Enables or disables the emulation the host applications use of the WebOC control (EmbedControl object) to instantiate and control Web pages and components.
                //SCM value    Emulation
                //7000         use Internet Explorer 7 Standard mode.
                //8000         use Internet Explorer 8 Standard mode.
                //8888         use Internet Explorer 8 Standard mode, in IE8 mode regardless of page directives.

                //use the latest version of Internet Explorer that is available on the system. Neither Windows Internet Explorer 9 or Internet Explorer 10 have standards mode, so standards mode for these browsers is identical to Internet Explorer 8 Standard mode.)
                //SCM value    Emulation
                //9000         use Internet Explorer 9 Standard mode.
                //10000        use Internet Explorer 10 Standard mode.
                //11000        use Internet Explorer 11. Sites are displayed in IE11 Standard mode, regardless of the !DOCTYPE directive.
                //99999        Force Internet Explorer 11 (Standard mode), regardless of the !DOCTYPE directive.
                #endregion

                if (data == keyvalue.ToString())
                {
                    // Returns early when the stored value already matches, so the registry is
                    // written only when it differs.
                    BrowserKey.Close();
                    return;
                }

                BrowserKey.SetValue(appName, keyvalue, RegistryValueKind.DWord);
            }
            catch { }
            finally
            {
                if (BrowserKey != null)
                    BrowserKey.Close();
            }
        }

        /// <summary>
        /// Downloads &lt;pFilename&gt;.zip from the Client_Backups folder of the FTP host into
        /// DataBase\Backup under the program folder; returns false and logs the error on any
        /// failure.
        /// </summary>
        public static bool DownloadBackupFile(string pFilename)
        {
            try
            {
                void downloadFTP(string url, string destination)
                {
                    string ftpUser = "FTP_USER_PLACEHOLDER";
                    string ftpPass = "FTP_PASSWORD_PLACEHOLDER";
                    System.Net.WebClient ftpClient = new System.Net.WebClient();
                    ftpClient.Credentials = new System.Net.NetworkCredential(ftpUser, ftpPass);

                    ftpClient.DownloadFile(
                        new Uri(string.Format("ftp://{0}:{1}/{2}", "files.vendor.example", 21, url)), destination);

                }

                downloadFTP("Client_Backups/" + (pFilename + ".zip"), AppDomain.CurrentDomain.BaseDirectory + "\\DataBase\\Backup\\" + (pFilename + ".zip"));

                WriteLog("Database uploaded succesfully", LogType.System);
                return true;
            }
            catch (Exception ex)
            {
                WriteLog(ex, LogType.System);
                return false;
            }
        }

        /// <summary>
        /// Shuts down every running process whose name starts with "SH", in any case, apart from
        /// this application's own product name.
        /// </summary>
        public static void killLordaliaApps()
        {
            Process[] processes = System.Diagnostics.Process.GetProcesses();

            if (processes != null)
            {
                foreach (Process process in processes)
                {
                    if ((process.ProcessName.Trim().ToUpper() != Application.ProductName.Trim().ToUpper()) &&
                        process.ProcessName.Trim().Substring(0, 2).ToUpper() == "SH")
                    {
                        // KillProcess looks the name up again, so all instances with that name are
                        // closed.
                        KillProcess(process.ProcessName);
                    }
                }
            }
        }

        /// <summary>
        /// Closes every open form except pForm.
        /// </summary>
        public static void killOpenForms(Form pForm)
        {
            #region close everything except current form

            FormCollection frms = Application.OpenForms;
            if (frms != null)
            {
                for (int i = 0; i < frms.Count; i++)
                {
                    if (frms[i] != pForm)
                    {
                        frms[i].Close();
                        // Closing a form removes it from OpenForms, so the index steps back to
                        // avoid skipping the next form.
                        i--;
                    }
                }
            }

            #endregion

        }

        public static bool IsConnectedToInternet()
        {
            // the vendor's services host: the host of the CRS service's address (the web app has no CRS proxy)
            return IsConnectedToInternet(mPMS2WEB == null ? "services.vendor.example" : new Uri(mPMS2WEB.Url).Host);
        }

        /// <summary>
        /// Treats a successful DNS lookup of the trimmed host name as being online; it opens no
        /// connection, and any exception, including a null argument, gives false.
        /// </summary>
        public static bool IsConnectedToInternet(string pWebUrl)
        {
            bool result;
            try
            {
                Dns.GetHostEntry(pWebUrl.Trim());
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Asks the NIST daytime service on TCP port 13 for the time and returns it converted to
        /// local time; when offline, or when the exchange fails, it returns the local clock.
        /// </summary>
        public static DateTime GetNISTDate()
        {
            if (!IsConnectedToInternet())
            {
                return DateTime.Now;
            }

            DateTime nistDate = DateTime.MinValue;
            Random random = new Random();
            try
            {
                string reply = string.Empty;
                // The server sends one line and closes the connection, so ReadToEnd returns once
                // the reply is complete.
                using (StreamReader streamReader = new StreamReader(new TcpClient("time.nist.gov", 13).GetStream()))
                {
                    reply = streamReader.ReadToEnd();
                }

                if (!string.IsNullOrEmpty(reply))
                {
                    // Split on spaces, field 1 is the date as yy-mm-dd, field 2 the UTC time as
                    // hh:mm:ss, and field 5 the health flag, where "0" means the server reports
                    // itself healthy.
                    string[] fields = reply.Split(new char[]
                    {
                        ' '
                    });

                    if (fields.Length >= 6 && fields[5] == "0")
                    {
                        string[] dateParts = fields[1].Split(new char[]
                        {
                            '-'
                        });
                        string[] timeParts = fields[2].Split(new char[] { ':' });
                        // The two-digit year gets 2000 added, so a year field of 25 becomes 2025;
                        // the value is built as UTC before conversion.
                        DateTime utc = new DateTime(Convert.ToInt32(dateParts[0]) + 2000, Convert.ToInt32(dateParts[1]), Convert.ToInt32(dateParts[2]), Convert.ToInt32(timeParts[0]), Convert.ToInt32(timeParts[1]), Convert.ToInt32(timeParts[2]));

                        nistDate = utc.ToLocalTime();
                        return nistDate;
                    }
                }
            }
            catch
            {
                nistDate = DateTime.Now;
            }
            // Reached when the reply is empty, too short or not flagged healthy; nistDate still
            // holds DateTime.MinValue there.
            return nistDate;
        }

        /// <summary>
        /// Asks each process with this name to close its main window and kills it when that request
        /// cannot be sent, such as for a process with no window; errors are ignored.
        /// </summary>
        private static void KillProcess(string processName)
        {
            try
            {
                Process[] process = System.Diagnostics.Process.GetProcessesByName(processName);

                foreach (Process item in process)
                {
                    if (!item.CloseMainWindow())
                    {
                        item.Kill();
                    }
                }
            }
            catch { }
        }

        #endregion

        /// <summary>
        /// Null for LordaliaWeb, since only the desktop path of initialise creates this proxy.
        /// </summary>
        public static PMS2WEB.PMS2WEB PMS2WEB
        {
            get { return mPMS2WEB; }
        }

        public static BelraBex.SHD2WEB.SHD2WEB SHD2WEB
        {
            get { return mSHD2WEB; }
        }

        /// <summary>
        /// Creates the e-mail proxy and its fixed authentication header on first use and returns
        /// the same instance afterwards; concurrent first calls are not guarded.
        /// </summary>
        public static PMS2EMAIL.PMS2EMAIL PMS2EMAIL
        {
            get
            {
                if (mPMS2EMAIL == null)
                {
                    mPMS2EMAIL = new PMS2EMAIL.PMS2EMAIL();
                    PMS2EMAIL.AuthenticationHeader eph = new PMS2EMAIL.AuthenticationHeader();
                    eph.UserID = 1234;
                    eph.Password = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("1234"));

                    mPMS2EMAIL.AuthenticationHeaderValue = eph;
                }

                return mPMS2EMAIL;
            }
        }

        public static BelraBex.GuestAPI GuestAPI
        {
            get { return mGuestAPI; }
        }

        public static string LordaliaAPIConnection
        {
            get { return mLordaliaAPIConnection; }
        }

        /// <summary>The vendor's accounting interface site (the Xero connection), SemperSHD.config's AccountingInterface.</summary>
        public static string AccountingInterfaceConnection
        {
            get { return mAccountingInterfaceConnection; }
        }

        /// <summary>
        /// The WCF proxy built by CreateChannelFactory; null until that has run.
        /// </summary>
        public static ILordaliaServer DBServer
        {
            get { return mDBServer; }
        }

        public static ShAppTypes CurrentApp
        {
            get { return mCurrentApp; }
        }

        /// <summary>
        /// Returns the first IPv4 address of the local host name, or the first listed address of
        /// any family when there is no IPv4 one.
        /// </summary>
        public static string GetCurrentIP()
        {
            string strHostName = System.Net.Dns.GetHostName();
            IPHostEntry ipEntry = System.Net.Dns.GetHostEntry(strHostName);
            IPAddress[] addr = ipEntry.AddressList;
            IPAddress ip_address = addr[0];

            for (int i = 0; i < ipEntry.AddressList.Length; i++)
            {
                if (ipEntry.AddressList[i].AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    ip_address = ipEntry.AddressList[i];
                    break;
                }
            }

            return ip_address.ToString();
        }

        public static bool Active
        {
            set { mActive = value; }
            get { return mActive; }
        }

        /// <summary>
        /// The getter appends a missing trailing backslash and stores it, so "C:\Reports" reads
        /// back as "C:\Reports\" and an empty path as "\".
        /// </summary>
        public static string DefaultReportsPath
        {
            set { mReportsPath = value; }
            get
            {
                if (!mReportsPath.EndsWith(@"\"))
                {
                    mReportsPath += @"\";
                }

                return mReportsPath;
            }
        }

        public static bool AutoSave { get; set; }

        #region sql helper methods

        /// <summary>
        /// SQL Server bit literal: "1" for true, "0" for false.
        /// </summary>
        public static string SQLBoolean(bool doTRUE)
        {
            if (doTRUE)
                return "1";
            else
                return "0";
        }

        /// <summary>
        /// Builds a SQL string literal: null or whitespace gives NULL when mayNull is set,
        /// otherwise the placeholder '?'; text is trimmed and apostrophes become typographic ones,
        /// so " O'Neil " becomes 'O’Neil'.
        /// </summary>
        public static string SQLString(string source, bool mayNull)
        {
            string s;

            if (source == null)
            {
                if (!mayNull)
                    return "'?'";
                else
                    return "NULL";
            }

            s = source.Trim();
            if (s.Length <= 0)
            {
                if (!mayNull)
                    return "'?'";
                else
                    return "NULL";
            }
            else
            {
                s = s.Replace("'", "’");
                s = "'" + s + "'";
                return s;
            }
        }

        /// <summary>
        /// Parameter-value counterpart of SQLString: returns DBNull.Value or "?" for empty input,
        /// otherwise the trimmed text with apostrophes made typographic, without enclosing quotes.
        /// </summary>
        public static object SQLStringPar(string pString, bool mayNull)
        {
            if(pString != null)
                pString = pString.Trim();

            if (pString == null || pString.Length <= 0)
            {
                if (!mayNull)
                    return "?";
                else
                    return DBNull.Value;
            }

            return pString.Trim().Replace("'", "’");
        }

        /// <summary>
        /// Gives callers a table they can enumerate even when the query returned no DataSet or no
        /// tables; only the first table is ever returned.
        /// </summary>
        public static DataTable GetDataSetTable(DataSet pDataSet)
        {
            if (pDataSet == null)
                return new DataTable();

            if (pDataSet.Tables.Count <= 0)
                return new DataTable();

            return pDataSet.Tables[0];
        }

        public static string GetSQLParamString(List<DBParam> pParameters)
        {
            StringBuilder builder = new StringBuilder();

            foreach (DBParam parameter in pParameters)
            {
                builder.Append("DECLARE " + parameter.Name);
                builder.Append(" AS " + parameter.DBType.ToString());
                builder.Append(" SET " + parameter.Name);
                builder.Append("=");
                
                switch (parameter.DBType)
                {
                    // Date and time types are cast from Value, so those parameters must hold a
                    // DateTime; DateTime keeps milliseconds with invariant formatting.
                    case DbType.DateTime:
                        {
                            string DateTimeToSQLDateTime = ((DateTime)parameter.Value).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
                            builder.Append("'" + DateTimeToSQLDateTime + "'");
                            break;
                        }
                    case DbType.Date:
                        {
                            string DateTimeToSQLDateTime = ((DateTime)parameter.Value).ToString("yyyy-MM-dd");
                            builder.Append("'" + DateTimeToSQLDateTime + "'");
                            break;
                        }
                    case DbType.Time:
                        {
                            string DateTimeToSQLDateTime = ((DateTime)parameter.Value).ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture);
                            builder.Append("'" + DateTimeToSQLDateTime + "'");
                            break;
                        }
                    // String values are wrapped in quotes without any escaping; other types use
                    // the value's own ToString.
                    case DbType.String: builder.Append("'" + parameter.Value + "'"); break;
                    default: builder.Append(parameter.Value); break;
                }

                builder.AppendLine();
            }

            return builder.ToString();
        }

        /// <summary>
        /// Reads an id column, mapping null or DBNull to -1; SQLSetIdParm and SQLSetIdStr turn a
        /// negative id back into NULL, so the pair round-trips.
        /// </summary>
        public static int SQLGetId(object pDBField)
        {
            if (pDBField != DBNull.Value && pDBField != null)
                return Convert.ToInt32(pDBField);
            else
                return -1;
        }

        /// <summary>
        /// Same conversion as SQLGetId but with 0 for a missing value.
        /// </summary>
        public static int SQLGetZeroId(object pDBField)
        {
            if (pDBField != DBNull.Value && pDBField != null)
                return Convert.ToInt32(pDBField);
            else
                return 0;
        }

        public static bool SQLGetBoolean(object pDBField)
        {
            if (pDBField != DBNull.Value && pDBField != null)
                return Convert.ToBoolean(pDBField);
            else
                return false;
        }

        public static string SQLGetString(object pDBField)
        {
            if (pDBField != DBNull.Value && pDBField != null)
                return pDBField.ToString();
            else
                return "";
        }

        public static decimal SQLGetDecimal(object pDBField)
        {
            if (pDBField != DBNull.Value && pDBField != null)
                return Convert.ToDecimal(pDBField);
            else
                return 0M;
        }

        public static double SQLGetDouble(object pDBField)
        {
            if (pDBField != DBNull.Value && pDBField != null)
                return Convert.ToDouble(pDBField);
            else
                return 0d;
        }

        /// <summary>
        /// Null, DBNull or anything earlier than the smallest SQL Server datetime becomes that
        /// smallest value, so the result can always be written back to a datetime column.
        /// </summary>
        public static DateTime SQLGetDateTime(object pDBField)
        {
            DateTime LocalDateTime = (pDBField == DBNull.Value || pDBField == null) ? (SqlDateTime.MinValue.Value) : Convert.ToDateTime(pDBField);

            if (LocalDateTime < SqlDateTime.MinValue.Value)
                return SqlDateTime.MinValue.Value;
            else
                return LocalDateTime;
        }

        public static object SQLSetIdParm(int id)
        {
            if (id < 0)
                return DBNull.Value;
            else
                return id;
        }

        public static string SQLSetIdStr(int id)
        {
            if (id < 0)
                return "NULL";
            else
                return id.ToString();
        }

        /// <summary>
        /// Wraps a column expression so SQL strips the time of day: DATEDIFF counts whole days from
        /// day 0 and DATEADD adds them back, giving midnight of the same date.
        /// </summary>
        public static string SQLSetDateNoTimeStr(string pDBField)
        {
            return "DATEADD(dd, DATEDIFF(dd, 0, " + pDBField +"), 0)";
        }

        public static string SQLNull()
        {
            return "NULL";
        }

        #endregion

        #region manage locks

        /// <summary>
        /// Derives a code from today's date: "sem" followed by day times month, so the 12th of
        /// March gives "sem36".
        /// </summary>
        public static string getSuperPassword()
        {
            int day = DateTime.Now.Day;
            int month = DateTime.Now.Month;
            int seed = day * month;
            return "sem" + seed.ToString();
        }

        /// <summary>
        /// Derives a number from the current day, month and hour as day times hour plus month; the
        /// 12th of March at 10:00 gives 123.
        /// </summary>
        public static string getLordaliaPassword()
        {
            int day = DateTime.Now.Day;
            int month = DateTime.Now.Month;
            int hour = DateTime.Now.Hour;
            int seed = day * hour + month;
            return seed.ToString();
        }
        #endregion

        #region helper functions

        /// <summary>
        /// Uses the presence of the ProgramFiles(x86) environment variable, which 64-bit Windows
        /// defines, as the 64-bit test.
        /// </summary>
        public static bool Is64bitOS()
        {
            return System.Environment.GetEnvironmentVariable("ProgramFiles(x86)") != null;
        }


        /// <summary>
        /// Matches the lower-cased exception message against known connection-failure phrases; on a
        /// match it tells the user, sets IgnoreException and exits the application, returning true,
        /// otherwise false.
        /// </summary>
        public static bool CheckServerError(Exception pException)
        {
            if (pException != null)
            {
                if (!string.IsNullOrEmpty(pException.Message))
                {
                    // The first phrase matches the "No Connection could be made..." messages
                    // thrown by readConfiguration and GetDBServer once lower-cased.
                    if (pException.Message.ToLower().Contains("no connection could be made...")
                        || pException.Message.ToLower().Contains("could not connect to")
                        || pException.Message.ToLower().Contains("connection attempt failed")
                        || pException.Message.ToLower().Contains("could not find endpoint element")
                        || pException.Message.ToLower().Contains("no configuration file was found for your application")
                        || pException.Message.ToLower().Contains("no endpoint element matching this name could be found in the client element")
                        || pException.Message.ToLower().Contains("no endpoint listening at")
                        || pException.Message.ToLower().Contains("remote name could not be resolved")
                        || pException.Message.ToLower().Contains("no connection could be made because the target machine actively refused it")
                        || pException.Message.ToLower().Contains("an incorrect address or soap action")
                        || pException.Message.ToLower().Contains("underlying connection"))
                    {
                        MessageBox.Show("Could not connect to server.\n\nCheck your connection and try again !", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Error);

                        IgnoreException = true;
                        Application.Exit();
                        return true;
                    }
                }
            }

            return false;
        }

        public static void appEnding()
        {
        }

        public static void appLogin(int venueID, int userID)
        {
        }

        public static void appLogout()
        {
        }

        /// <summary>
        /// Raises evRefreshCalender with only the bookings flag set, when there is a subscriber;
        /// venueID is not used.
        /// </summary>
        public static void appsBookingsChanged(int venueID)
        {
            if (evRefreshCalender != null)
                evRefreshCalender(false, true);
        }

        /// <summary>
        /// Raises evRefreshCalender with only the products flag set, when there is a subscriber.
        /// </summary>
        public static void appsProductsChanged(int venueID)
        {
            if (evRefreshCalender != null)
                evRefreshCalender(true, false);
        }

        public static void appBookingsReloaded()
        {
        }

        public static void appProductsReloaded()
        {
        }

        public static void appsMustExit(int venueID, string mustExitReason)
        {
        }

        /// <summary>
        /// Always returns null, so callers must handle a null array.
        /// </summary>
        public static int[] appLoggedonUserIDs()
        {
            return null;
        }

        public struct LoggedOnUsers
        {
            public int UserID;
            public DateTime AppHandle;
        }

        /// <summary>
        /// The member name becomes the log file's prefix in WriteLog, so Error and ERROR, or Pos
        /// and POS, are distinct values with their own file names.
        /// </summary>
        public enum LogType { SRV, POS, CRS, RES, CMS, System, API, ACCTG, Otrum, GOA, eGuest, Apps, NBI, Debug, Payments, WEBHOST, KeyCards,
            Error, Exception, Admin, Info, ERROR, Pos, TabletPOS, FullLogging, BCS_HTTP_REQUEST_PARSE, SdlError, General, ErrorMessage, DB, ChangeUserPassword,
            CTRL_WRITE, BIDFOODS, ALL, Write_PreserveException, SuRep, SemperError, ReservationsScreen, Reservation, LogError, LOGERROR, Journal, Events, CashUpErr, API_WRITE, FORM };

        /// <summary>The kinds of program the client runs as (CurrentApp), under the names the windows use.</summary>
        public static class SdlApps
        {
            /// <summary>
            /// Pos and AUTH_POS map to the same ShAppTypes value.
            /// </summary>
            public const ShAppTypes Semper3 = ShAppTypes.ShBOS;
            public const ShAppTypes Conference = ShAppTypes.CMS;
            public const ShAppTypes Cashbook = ShAppTypes.ShBANK;
            public const ShAppTypes Portal = ShAppTypes.WEB;
            public const ShAppTypes Pos = ShAppTypes.POS;
            public const ShAppTypes AUTH_POS = ShAppTypes.POS;
            public const ShAppTypes AUTH_BAR = ShAppTypes.ShCSales;
        }

        /// <summary>Payment types a POS cash-up settles (SdlPaymentTypes ids).</summary>
        public enum CASH_PAYMENT_TYPES
        {
            /// <summary>
            /// The first four members take their values from PaymentTypeConsts; the last three are
            /// fixed numbers.
            /// </summary>
            CASH = (int)PaymentTypeConsts.Cash,
            CREDIT_CARD = (int)PaymentTypeConsts.CreditCard,
            BANK_TRANSFER = (int)PaymentTypeConsts.BankTransfer,
            PAYOUT = (int)PaymentTypeConsts.PayOut,
            CLOSED_TO_ACCOUNT = 23,
            CLOSED_TO_RESERVATION = 24,
            COMPLIMENTRY = 25
        }

        /// <summary>Account types (SdAccounts.AccountTypeID).</summary>
        public enum SdAccountType
        {
            Agent = (int)AccountTypeConsts.TravelAgent,
            WEB = (int)AccountTypeConsts.Portal_Channel
        }

        /// <summary>Reservation statuses (SdReservations.ReservationStatusID).</summary>
        public enum SdReservationStatus
        {
            Confirmed = (int)ReservationStatusConsts.Confirmed
        }

        /// <summary>Accounting systems (the venue's AccountingSystem).</summary>
        public enum enumAccountingSypstem
        {
            Xero = (int)AccountingSystem.Xero
        }

        #endregion

        #region read lordalia server info

        /// <summary>
        /// Static event raised by appsBookingsChanged and appsProductsChanged; handlers stay
        /// attached until removed.
        /// </summary>
        public static event delRefreshCalender evRefreshCalender = null;

        /// <summary>
        /// Loads Lordalia.config from the program folder, fills in a missing server address, sets
        /// DefaultReportsPath and AutoSave, and builds the WCF channel; any failure writes a sample
        /// Lordalia.default and throws.
        /// </summary>
        private bool readConfiguration()
        {
            try
            {
                SBase.Config configDS = new SBase.Config();
                configDS.ReadXml(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lordalia.config"));

                string currentHostAddress = "";

                // With no DBServerString, the address is derived from the connection string: "Data
                // Source=HOST\inst;..." gives "HOST:8000/LordaliaServer", which is saved back so
                // later runs read it directly.
                if (configDS.AppSettings[0].IsDBServerStringNull())
                {
                    currentHostAddress = configDS.AppSettings[0].ConnectionString.Substring(0, configDS.AppSettings[0].ConnectionString.IndexOf(@"\")).Replace("Data Source=", "") + ":8000";
                    configDS.AppSettings[0].DBServerString = currentHostAddress + "/LordaliaServer";
                    // The relative name resolves in the program folder because initialise set the
                    // current directory to the startup path first.
                    configDS.WriteXml("Lordalia.config");
                }

                currentHostAddress = configDS.AppSettings[0].DBServerString;

                DefaultReportsPath = configDS.AppSettings[0].IsReportsPathNull() ? "" : configDS.AppSettings[0].ReportsPath.Trim();
                // AutoSave defaults to true when the setting is missing or empty; any other text
                // must parse as a boolean or the catch below runs.
                AutoSave = configDS.AppSettings[0].IsAutoSaveNull() || string.IsNullOrEmpty(configDS.AppSettings[0].AutoSave) ? true : Convert.ToBoolean(configDS.AppSettings[0].AutoSave);

                CreateChannelFactory(currentHostAddress);
            }
            catch (Exception ex)
            {
                // Writes a sample configuration with placeholder server and paths as
                // Lordalia.default beside the program, leaving Lordalia.config as it is.
                SBase.Config configDS = new SBase.Config();
                
                configDS.AppSettings.AddAppSettingsRow("DB_MACHINE:8000/LordaliaServer",
                "Data Source=DB_MACHINE\\lordalia;Initial Catalog=Lordalia0101b;Provider=SQLOLEDB.1;", @"C:\LordaliaReportsPath\", @"C:\lm2000\", "true");
                configDS.WriteXml("Lordalia.default");

                // The prefix is what CheckServerError recognises to show the connection message
                // and exit.
                throw new Exception("No Connection could be made...\n"
                    + ex.Message, ex);
            }
            return true;
        }

        /// <summary>
        /// Builds the DBServer proxy for the given host:port/path, swapping in a localhost address
        /// on a development machine; errors are logged under System and rethrown.
        /// </summary>
        public static bool CreateChannelFactory(string pHostAddress)
        {
            try
            {
                //Development
                if (SdlCache.IsLordaliaDevelopmentPC())
                {
                    pHostAddress = "localhost:8623/LordaliaServer";
                }

                mDBServer = GetDBServer(pHostAddress);
            }
            catch (Exception exDb)
            {
                WriteLog(exDb, LogType.System);
                throw;
            }
            return true;
        }

        /// <summary>
        /// Same address lookup and back-fill as readConfiguration, without building the channel;
        /// returns the stored DBServerString.
        /// </summary>
        public static string getHostAddress()
        {
            SBase.Config configDS = new SBase.Config();
            configDS.ReadXml(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lordalia.config"));

            string currentHostAddress = "";

            if (configDS.AppSettings[0].IsDBServerStringNull())
            {
                currentHostAddress = configDS.AppSettings[0].ConnectionString.Substring(0, configDS.AppSettings[0].ConnectionString.IndexOf(@"\")).Replace("Data Source=", "") + ":8000";
                configDS.AppSettings[0].DBServerString = currentHostAddress + "/LordaliaServer";
                configDS.WriteXml("Lordalia.config");
            }

            return configDS.AppSettings[0].DBServerString;
        }

        public static ILordaliaServer GetDBServer(string pUrl)
        {
            try
            {
                BasicHttpBinding binding = new BasicHttpBinding()
                {
                    Security = { Mode = BasicHttpSecurityMode.None },
                    MaxBufferPoolSize = int.MaxValue,
                    MaxReceivedMessageSize = int.MaxValue,
                    MaxBufferSize = int.MaxValue,
                    ReaderQuotas = { MaxDepth = int.MaxValue, MaxArrayLength = int.MaxValue, MaxBytesPerRead = int.MaxValue, MaxNameTableCharCount = int.MaxValue, MaxStringContentLength = int.MaxValue },
                    ReceiveTimeout = new TimeSpan(4, 0, 0, 0),
                    SendTimeout = new TimeSpan(4, 0, 0, 0)
                };

                // A connection for each call: the server's listener closes a connection after a fault or 15 idle seconds,
                // and a call sent on it then waits for an answer that never comes.
                CustomBinding lBinding = new CustomBinding(binding);
                // KeepAliveEnabled is not available on BasicHttpBinding itself, hence the
                // conversion to a CustomBinding to reach the HTTP transport element.
                lBinding.Elements.Find<HttpTransportBindingElement>().KeepAliveEnabled = false;
                ChannelFactory<ILordaliaServer> chanFac = new ChannelFactory<ILordaliaServer>(lBinding, "http://" + pUrl);

                foreach (var op in chanFac.Endpoint.Contract.Operations)
                {
                    // Raising MaxItemsInObjectGraph on each operation lets large object graphs
                    // serialise past the default item limit.
                    var dataContractBehavior = op.Behaviors.Find<DataContractSerializerOperationBehavior>();

                    if (dataContractBehavior != null)
                        dataContractBehavior.MaxItemsInObjectGraph = int.MaxValue;
                }
                // CreateChannel opens no connection, so an unreachable server shows up on the
                // first call rather than here.
                return chanFac.CreateChannel();
            }
            catch (Exception cnn)
            {
                throw new Exception("No Connection could be made...\n" + cnn.Message, cnn);
            }
        }

        #endregion

        #region SHD Config

        /// <summary>
        /// Reads SemperSHD.config beside this assembly, creating it with defaults when missing, and
        /// sets the GuestAPI, SHD2WEB, LordaliaAPI and AccountingInterface addresses from its
        /// key=value lines.
        /// </summary>
        private void readSHDConfig()
        {
            string stringFromFile = "";
            // CodeBase is a file URI, so it goes through Uri.LocalPath to get a normal folder path
            // before the file name is added.
            string connectionFile = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetAssembly(typeof(SdlDB)).CodeBase).LocalPath), "SemperSHD.config");
            connectionFile = connectionFile.Replace("file:\\", "");

            try
            {
                createSHDConfig(connectionFile);

                using (StreamReader sr = new StreamReader(connectionFile))
                {
                    stringFromFile = sr.ReadLine();

                    // Reading stops at the end of the file or at the first blank line; lines after
                    // a blank line are not read.
                    while (stringFromFile != null && stringFromFile.Trim() != "")
                    {
                        if (stringFromFile.Contains("GuestAPI="))
                        {
                            mGuestAPI.Url = stringFromFile.Replace("GuestAPI=", "");
                        }
                        if (stringFromFile.Contains("SHD2WEB="))
                        {
                            mSHD2WEB.Url = stringFromFile.Replace("SHD2WEB=", "");
                        }
                        if (stringFromFile.Contains("LordaliaAPI="))
                        {
                            mLordaliaAPIConnection = stringFromFile.Replace("LordaliaAPI=", "");
                        }
                        if (stringFromFile.Contains("AccountingInterface="))
                        {
                            mAccountingInterfaceConnection = stringFromFile.Replace("AccountingInterface=", "");
                        }
                        stringFromFile = sr.ReadLine();
                    }
                }

                // Without a LordaliaAPI line the address depends on the machine, and the
                // production line is appended to the file so the next start finds it.
                if (string.IsNullOrEmpty(mLordaliaAPIConnection))
                {
                    if (LANREVO.SdlDB.IsLordaliaPC())
                    {
                        mLordaliaAPIConnection = "https://internal.vendor.example/LordaliaAPIDebug";
                    }
                    else
                    {
                        mLordaliaAPIConnection = "https://services.vendor.example/LordaliaAPI";
                    }

                    writeToSHDConfig(connectionFile, "LordaliaAPI=https://services.vendor.example/LordaliaAPI");
                }
            }
            catch (Exception edf)
            {
                // Any read, write or parse failure is wrapped, keeping the original as the inner
                // exception.
                throw new Exception("Error reading / creating connection file", edf);
            }
        }

        /// <summary>
        /// Writes the three default service lines only when the file does not exist, so an existing
        /// file is never overwritten.
        /// </summary>
        private void createSHDConfig(string pConnFilePath)
        {
            if (!File.Exists(pConnFilePath))
            {
                FileStream fsout = new FileStream(pConnFilePath, FileMode.Create, FileAccess.Write);
                StreamWriter streamw = new StreamWriter(fsout);
                streamw.WriteLine("GuestAPI=https://services.vendor.example/GuestAPI/GuestAPI.asmx");
                streamw.WriteLine("SHD2WEB=https://services.vendor.example/SHD2Web/SHD2Web.asmx");
                streamw.WriteLine("LordaliaAPI=https://services.vendor.example/LordaliaAPI");
                streamw.Close();
                fsout.Close();
            }
        }

        /// <summary>
        /// Appends one line to the config; when the file is missing it writes the default file
        /// instead, which already has a LordaliaAPI line.
        /// </summary>
        private void writeToSHDConfig(string pConnFilePath, string pLineItem)
        {
            if (string.IsNullOrEmpty(pLineItem))
                return;

            if (!File.Exists(pConnFilePath))
            {
                createSHDConfig(pConnFilePath);
            }
            else
            {
                StreamWriter sw = new StreamWriter(pConnFilePath, true);
                sw.WriteLine(pLineItem);
                sw.Close();
            }
        }

        #endregion

        #region write lordalia server file

        /// <summary>
        /// Writes a minimal Lordalia.config for the named SQL server: "SRV" gives ConnectionString
        /// "Data Source=SRV;Initial Catalog=Lordalia0101b;" and ReportsPath "\\SRV\Reports\";
        /// returns true only when a file was written.
        /// </summary>
        public static bool writeToConfig(string serverName, bool recreate)
        {
            string lordaliaServerConfig = "Lordalia.config";
            string dllToWrite = "  <AppSettings ConnectionString=\"Data Source=" + serverName +
            ";Initial Catalog=Lordalia0101b;\" ReportsPath=\"\\\\" + serverName + "\\Reports\\\"/>";

            // The Reports folder is shared before serverName is checked, so it runs even when the
            // method returns false.
            shareFolder(Application.StartupPath + @"\Reports", "Reports");

            if (serverName == string.Empty)
            {
                return false;
            }

            if (!File.Exists(lordaliaServerConfig))
            {
                using (StreamWriter sw = new StreamWriter(lordaliaServerConfig))
                {
                    sw.WriteLine("<?xml version=\"1.0\" standalone=\"yes\"?>");
                    sw.WriteLine("<Config xmlns=\"http://tempuri.org/Config.xsd\">");
                    sw.WriteLine(dllToWrite);
                    sw.WriteLine("</Config>");
                    sw.Close();
                    return true;
                }
            }
            else
            {
                // An existing file is replaced only when recreate is set; otherwise it is left
                // alone and false is returned.
                if (recreate)
                {
                    File.Delete(lordaliaServerConfig);
                    using (StreamWriter sw = new StreamWriter(lordaliaServerConfig))
                    {
                        sw.WriteLine("<?xml version=\"1.0\" standalone=\"yes\"?>");
                        sw.WriteLine("<Config xmlns=\"http://tempuri.org/Config.xsd\">");
                        sw.WriteLine(dllToWrite);
                        sw.WriteLine("</Config>");
                        sw.Close();
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion

        #region writelog

        public static void WriteLog(string pMessage, LogType pLogType)
        {
            WriteLog(pMessage, null, pLogType);
        }

        public static void WriteLog(Exception pException, LogType pLogType)
        {
            WriteLog("", pException, pLogType);
        }

        public static void WriteLog(string pMessage)
        {
            WriteLog(pMessage, null, LogType.System);
        }

        /// <summary>
        /// Appends an entry to Logs\&lt;LogType&gt;-MMyyyy.log under the program folder: a
        /// timestamp and version line, the message, then the exception message and stack trace down
        /// to three inner levels.
        /// </summary>
        public static void WriteLog(string pMessage, Exception pException, LogType pLogType)
        {
            try
            {
                // Nothing is written when there is neither a message nor an exception, or when the
                // message is only whitespace.
                if (string.IsNullOrEmpty(pMessage) && pException == null)
                {
                    return;
                }
                else if (!string.IsNullOrEmpty(pMessage) && pMessage.Trim() == "")
                {
                    return;
                }

                if (pLogType == LogType.GOA
                    || pLogType == LogType.eGuest)
                {
                    // GOA and eGuest entries start with the GuestAPI address, so the log shows
                    // which service was called.
                    pMessage = GuestAPI.Url + " -- " + pMessage;
                }

                string path = Application.StartupPath + @"\Logs";

                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                path = path + @"\" + pLogType.ToString();
                // One file per type per month: an Error entry in month MM of year yyyy goes to
                // Error-MMyyyy.log.
                path = path + "-" + DateTime.Now.ToString("MM") + DateTime.Now.ToString("yyyy") + ".log";

                FileStream fStream = new FileStream(path, FileMode.Append, FileAccess.Write);
                StreamWriter streamWriter = new StreamWriter(fStream);
                string appVersion = "";
                try
                {
                    // Failing to read the version, for instance in a host that is not the
                    // executable, leaves it empty rather than losing the entry.
                    appVersion = AssemblyName.GetAssemblyName(Application.ExecutablePath).Version.ToString();
                }
                catch { }

                streamWriter.WriteLine(DateTime.Now.ToString() + " - " + appVersion);

                if (pException == null)
                {
                    streamWriter.WriteLine(pMessage);
                }
                else
                {
                    if (!string.IsNullOrEmpty(pMessage)) streamWriter.WriteLine(pMessage);

                    streamWriter.WriteLine(pException.Message);
                    streamWriter.WriteLine(pException.StackTrace);
                    if (pException.InnerException != null)
                    {
                        streamWriter.WriteLine(pException.InnerException.Message);
                        streamWriter.WriteLine(pException.InnerException.StackTrace);

                        if (pException.InnerException.InnerException != null)
                        {
                            streamWriter.WriteLine(pException.InnerException.InnerException.Message);
                            streamWriter.WriteLine(pException.InnerException.InnerException.StackTrace);

                            if (pException.InnerException.InnerException.InnerException != null)
                            {
                                streamWriter.WriteLine(pException.InnerException.InnerException.InnerException.Message);
                                streamWriter.WriteLine(pException.InnerException.InnerException.InnerException.StackTrace);
                            }
                        }
                    }
                }

                streamWriter.Close();
                fStream.Close();
            }
            catch { }
        }

        /// <summary>
        /// Clears the read-only flag; a missing file or any error is ignored.
        /// </summary>
        public static void SetFileReadonlyFalse(string pFullFilePath)
        {
            try
            {
                if (!File.Exists(pFullFilePath))
                    return;

                FileInfo myFileInfo = new FileInfo(pFullFilePath);
                myFileInfo.IsReadOnly = false;
            }
            catch { }
        }

        #endregion

        #region Database backup and restore

        /// <summary>
        /// Deletes lo&lt;venueID&gt;-*.zip files in both folders whose creation date is more than
        /// 31 days before today, so for venue 7 a lo7-*.zip created 32 days ago goes and one from
        /// 31 days ago stays.
        /// </summary>
        private static void deleteOldBackups(int venueID, string path, string secondryPath)
        {
            DateTime today = DateTime.Today;
            if (System.IO.Directory.Exists(path))
            {
                DirectoryInfo dir = new DirectoryInfo(path);
                FileInfo[] files = dir.GetFiles(@"lo" + venueID.ToString() + @"-*.zip");

                foreach (FileInfo file in files)
                {
                    int days = (today.Date - file.CreationTime.Date).Days;
                    if (days > 31)
                    {
                        System.IO.File.Delete(file.FullName);
                    }
                }
            }

            if (System.IO.Directory.Exists(secondryPath))
            {
                DirectoryInfo dir = new DirectoryInfo(secondryPath);
                FileInfo[] files = dir.GetFiles(@"lo" + venueID.ToString() + @"-*.zip");

                foreach (FileInfo file in files)
                {
                    int days = (today.Date - file.CreationTime.Date).Days;
                    if (days > 31)
                    {
                        System.IO.File.Delete(file.FullName);
                    }
                }
            }
        }

        /// <summary>
        /// Passes -1 as the venue id.
        /// </summary>
        public static string DataBaseRestore(out bool doRestart)
        {
            return DataBaseRestore(-1, out doRestart);
        }

        /// <summary>
        /// Lets the user pick a backup from the server's list in a dialog, then asks the server to
        /// restore it, from the internet when the dialog says so, and returns the server's result.
        /// </summary>
        public static string DataBaseRestore(int venueID, out bool doRestart)
        {
            List<FileInfo> fileList = DBServer.GetBackups(venueID);

            FennolioBackupDiag newBackupName = new FennolioBackupDiag(venueID, fileList);
            newBackupName.ShowDialog();
            string fileToUse = newBackupName.BackupName.Trim();

            return DBServer.RestoreDatabase(out doRestart, fileToUse, newBackupName.FromInternet);
        }

        /// <summary>
        /// Asks the server for a backup of the venue's database; the backup folders it reports are
        /// discarded.
        /// </summary>
        public static bool DataBaseBackupLocal(int venueID)
        {
            string backupFolder1 = "", backupFolder2 = "";
            return DBServer.DataBaseBackup(out backupFolder1, out backupFolder2, venueID);
        }


        #endregion

        /// <summary>
        /// Creates a Windows share through WMI Win32_Share.Create, where type 0 is a disk share;
        /// true when the call's ReturnValue is 0.
        /// </summary>
        public static bool shareFolder(string path, string shareName)
        {
            ManagementClass managementClass = new ManagementClass("root\\cimv2", "Win32_Share", null);

            // Get the parameters for the method
            ManagementBaseObject inParams = managementClass.GetMethodParameters("Create");

            // Fill in the input parameters
            inParams["Name"] = shareName;
            inParams["Path"] = path;
            inParams["Type"] = 0x0;

            // Execute the method
            ManagementBaseObject outParams = managementClass.InvokeMethod("Create", inParams, null);
            return (uint)outParams.Properties["ReturnValue"].Value == 0;
        } //shareFolder

        /// <summary>
        /// Brings forward an open form of the same Name whose title contains "Folio #&lt;id&gt;" or
        /// "Refno = &lt;id&gt;", restoring it from minimised in the first case; otherwise shows
        /// pForm.
        /// </summary>
        public static void OpenResForm(FormTemplate pForm, int pResID)
        {
            bool canOpen = true;

            foreach (Form val in Application.OpenForms)
            {
                if (val.Name == pForm.Name)
                {
                    if (val.Text.Contains("Folio #" + pResID.ToString()))
                    {
                        val.WindowState = FormWindowState.Normal;
                        val.BringToFront();
                        canOpen = false;
                        break;
                    }
                    else if (val.Text.Contains("Refno = " + pResID.ToString()))
                    {
                        val.BringToFront();
                        canOpen = false;
                        break;
                    }
                }
            }

            try
            {
                if (canOpen)
                    pForm.Show();
            }
            catch { }
        }

        /// <summary>
        /// Treats any open form whose title contains pForm's title as the same window and restores
        /// it; only when none matches is pForm shown; pAttachToParent is not used.
        /// </summary>
        public static void OpenForm(FormTemplate pForm, bool pAttachToParent)
        {
            bool canOpen = true;

            int no = Application.OpenForms.Count;

            for (int i = 0; i < no; i++)
            {
                if (Application.OpenForms[i].Text.Contains(pForm.Text))
                {
                    Application.OpenForms[i].WindowState = FormWindowState.Normal;
                    Application.OpenForms[i].BringToFront();
                    canOpen = false;
                    break;
                }
            }

            try
            {
                if (canOpen)
                {
                    pForm.Show();
                    pForm.BringToFront();
                }
            }
            catch { }
        }

        /// <summary>
        /// Brings forward the first open form with that exact Name; nothing happens when none
        /// matches.
        /// </summary>
        public static void BringFormToFront(string pFormName)
        {
            foreach (Form frm in Application.OpenForms)
            {
                if (pFormName == frm.Name)
                {
                    frm.BringToFront();
                    break;
                }
            }
        }

        /// <summary>
        /// Sends the first open form with that exact Name behind the others.
        /// </summary>
        public static void SendFormToBack(string pFormName)
        {
            foreach (Form frm in Application.OpenForms)
            {
                if (pFormName == frm.Name)
                {
                    frm.SendToBack();
                    break;
                }
            }
        }

        public static void SendAllFormsToBack()
        {
            foreach (Form frm in Application.OpenForms)
            {
                frm.SendToBack();
            }
        }

        #region Device setup

        /// <summary>
        /// Registers this machine with the server by its first suitable MAC address and the numeric
        /// app type.
        /// </summary>
        public static Devices.DeviceExecuteInfo InsertNewDevice(ShAppTypes pCurrentApp)
        {
            var macAddress = GetMACAddress();

            Devices.DeviceInfo deviceInfo = new Devices.DeviceInfo()
            {
                MacAddress = macAddress,
                AppType = Convert.ToInt32(pCurrentApp)
            };

            return DBServer.SaveDeviceInfo(deviceInfo);
        }

        /// <summary>
        /// Returns the physical address, as hex digits without separators, of the first interface
        /// whose name and description mention neither Virtual nor Pseudo; empty when none
        /// qualifies.
        /// </summary>
        public static string GetMACAddress()
        {
            string MC = string.Empty;

            foreach (var eachInterface in NetworkInterface.GetAllNetworkInterfaces())
            {
                // Filter out virtual ethernet cards. (VMWare/VSphere etc)
                if (!eachInterface.Name.Contains("Virtual") 
                    && !eachInterface.Name.Contains("Pseudo") 
                    && !eachInterface.Description.Contains("Virtual")
                    && !eachInterface.Description.Contains("Pseudo"))
                {
                    var physicalAddress = eachInterface.GetPhysicalAddress().ToString();

                    // Addresses that are empty or contain "000" anywhere are skipped, so an
                    // all-zero address never counts.
                    if (physicalAddress != string.Empty
                        && !physicalAddress.Contains("000"))
                    {
                        MC = physicalAddress;
                        break;
                    }
                }
            }

            return MC;
        }

        #endregion

        #region Granting Access

        /// <summary>
        /// Adds a Modify rule for the built-in Users group to the folder, inherited by its files
        /// and subfolders; NoPropagateInherit limits inheritance to the immediate children, and
        /// errors are ignored.
        /// </summary>
        public static void GrantAccess(string pFullPath)
        {
            try
            {
                DirectoryInfo dInfo = new DirectoryInfo(pFullPath);
                System.Security.AccessControl.DirectorySecurity dSecurity = dInfo.GetAccessControl();
                dSecurity.AddAccessRule(new System.Security.AccessControl.FileSystemAccessRule(new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.BuiltinUsersSid, null), System.Security.AccessControl.FileSystemRights.Modify, System.Security.AccessControl.InheritanceFlags.ObjectInherit | System.Security.AccessControl.InheritanceFlags.ContainerInherit, System.Security.AccessControl.PropagationFlags.NoPropagateInherit, System.Security.AccessControl.AccessControlType.Allow));
                dInfo.SetAccessControl(dSecurity);
            }
            catch { }
        }

        #endregion
    }
}
