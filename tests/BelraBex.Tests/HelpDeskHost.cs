using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DatabaseHandlers;

namespace BelraBex.Tests
{
    /// <summary>
    /// The help desk's web service as scripts/start-services.sh serves it (stubs/AsmxHost over the site 002_LANREVO/site),
    /// from a copy of the site on a free port of 127.0.0.1 whose settings name the tests' databases: Lordalia.config the
    /// stand-in on TestDatabase.Name, SemperSHD.config beside LanteLio.dll TestDatabase.HelpDeskName. The server's SHD2WEB
    /// setting (ShSERVER.exe.config's BelraBex.Properties.Settings) points at it.
    /// </summary>
    public sealed class HelpDeskHost : IDisposable
    {
        public readonly string Url;
        private readonly string mSite = Path.Combine(Path.GetTempPath(), "helpdesk-site-" + Guid.NewGuid().ToString("N"));
        private readonly Process mHost;

        public HelpDeskHost()
        {
            Venue.Use();
            string lBin = AppDomain.CurrentDomain.BaseDirectory;
            string lSite = Path.Combine(lBin, "../../../../002_LANREVO/site");
            Directory.CreateDirectory(Path.Combine(mSite, "bin"));
            Directory.CreateDirectory(Path.Combine(mSite, "SHD2Web"));
            File.Copy(Path.Combine(lSite, "web.config"), Path.Combine(mSite, "web.config"));
            File.Copy(Path.Combine(lSite, "SHD2Web/SHD2Web.asmx"), Path.Combine(mSite, "SHD2Web/SHD2Web.asmx"));
            foreach (string lFile in Directory.GetFiles(lBin, "*.dll"))
            {
                File.Copy(lFile, Path.Combine(mSite, "bin", Path.GetFileName(lFile)));
            }
            File.Copy(Path.Combine(lBin, "AsmxHost.exe"), Path.Combine(mSite, "bin/AsmxHost.exe"));
            File.Copy(Path.Combine(lBin, "SqlServerStandIn.exe"), Path.Combine(mSite, "bin/SqlServerStandIn.exe"));
            File.WriteAllText(Path.Combine(mSite, "bin/SemperSHD.config"), "DBNAME=" + TestDatabase.HelpDeskName + "\n");
            File.WriteAllText(Path.Combine(mSite, "Lordalia.config"), "<?xml version=\"1.0\" standalone=\"yes\"?>\n<Config xmlns=\"http://tempuri.org/Config.xsd\">\n"
                + "  <AppSettings ConnectionString=\"" + DatabaseHandler.ConnectionString + "\" ProviderFactory=\"" + DatabaseHandler.ProviderFactoryName + "\" />\n</Config>\n");

            TcpListener lListener = new TcpListener(IPAddress.Loopback, 0);
            lListener.Start();
            int lPort = ((IPEndPoint)lListener.LocalEndpoint).Port;
            lListener.Stop();
            mHost = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(mSite, "bin/AsmxHost.exe") + "\" " + lPort + " \"" + mSite + "\"")
            {
                UseShellExecute = false, WorkingDirectory = mSite
            });
            Url = "http://127.0.0.1:" + lPort + "/SHD2Web/SHD2Web.asmx";
            for (int i = 0; ; i++)
            {
                try
                {
                    using (WebResponse lResponse = WebRequest.Create(Url + "?WSDL").GetResponse()) break;
                }
                catch (WebException) when (i < 120 && !mHost.HasExited)
                {
                    Thread.Sleep(500);
                }
            }

            ApplicationSettingsBase lSettings = (ApplicationSettingsBase)typeof(SyncSHD).Assembly.GetType("BelraBex.Properties.Settings").GetProperty("Default").GetValue(null, null);
            lSettings["BelraBex_SHD2WEB_SHD2WEB"] = Url;
        }

        /// <summary>The server's proxy with the credentials PMS2SHD sends.</summary>
        public SHD2WEB.SHD2WEB Service()
        {
            SHD2WEB.SHD2WEB lService = new SHD2WEB.SHD2WEB();
            lService.AuthenticationHeaderValue = new SHD2WEB.AuthenticationHeader { UserID = 1234, Password = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("1234")) };
            return lService;
        }

        public void Dispose()
        {
            if (!mHost.HasExited)
            {
                mHost.Kill();
                mHost.WaitForExit();
            }
            Directory.Delete(mSite, true);
        }
    }
}
