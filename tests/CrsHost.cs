using System;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DatabaseHandlers;

/// <summary>
/// The vendor's CRS web services as scripts/start-services.sh serves them (stubs/AsmxHost over the site of
/// LANREVO/site, bin filled from the build), on a free port of 127.0.0.1, for the tests: over the tests' own CRS
/// database LORDALIA_TESTDB + "_crs" (scripts/build-and-test.sh makes it afresh), named by the SemperCRS.config of the
/// test's site and of this process (LANREVO beside the test reads it). The venue's CRS address (SdlInterfaces) is set
/// to it with the CRS sync on. The help desk's SHD2Web is served beside it over TestDatabase.HelpDeskName (the site's
/// SemperSHD.config), and the server's SHD2WEB setting points at it. A test class's fixture: the host stops when its
/// tests are done.
/// </summary>
public sealed class CrsHost : IDisposable
{
    public static readonly string Database = TestDatabase.Name + "_crs";
    private readonly Process mHost;
    private readonly string mSite;

    /// <summary>The PMS2WEB address (http://127.0.0.1:port/crs/pms2web.asmx).</summary>
    public readonly string Url;

    /// <summary>The SHD2WEB address (http://127.0.0.1:port/SHD2Web/SHD2Web.asmx).</summary>
    public readonly string HelpDeskUrl;

    public CrsHost()
    {
        TestDatabase.Use();
        string lRoot = AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(lRoot, "Suite.sln"))) lRoot = Path.GetDirectoryName(lRoot.TrimEnd(Path.DirectorySeparatorChar));
        string lSite = mSite = Path.Combine(Path.GetTempPath(), "crs-site-" + Guid.NewGuid().ToString("N").Substring(0, 8));
        string lBin = Path.Combine(lSite, "bin");
        Directory.CreateDirectory(lBin);
        File.Copy(Path.Combine(lRoot, "LANREVO", "site", "web.config"), Path.Combine(lSite, "web.config"));
        foreach (string lFolder in new[] { "crs", "SHD2Web" })
        {
            Directory.CreateDirectory(Path.Combine(lSite, lFolder));
            foreach (string lFile in Directory.GetFiles(Path.Combine(lRoot, "LANREVO", "site", lFolder))) File.Copy(lFile, Path.Combine(lSite, lFolder, Path.GetFileName(lFile)));
        }
        foreach (string lDir in new[] { "stubs/SqlServerStandIn/bin/Debug", "LANREVO/bin/Debug", "stubs/AsmxHost/bin/Debug" })
        {
            foreach (string lFile in Directory.GetFiles(Path.Combine(lRoot, lDir)))
            {
                if (lFile.EndsWith(".dll") || lFile.EndsWith(".exe")) File.Copy(lFile, Path.Combine(lBin, Path.GetFileName(lFile)), true);
            }
        }
        string lConfig = "SERVER=(local)\\lordalia\nDBNAME=" + Database + "\nLogsDBNAME=LordaliaLogs\n";
        File.WriteAllText(Path.Combine(lBin, "SemperCRS.config"), lConfig);
        File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SemperCRS.config"), lConfig);
        File.WriteAllText(Path.Combine(lBin, "SemperSHD.config"), "DBNAME=" + TestDatabase.HelpDeskName + "\n");
        File.WriteAllText(Path.Combine(lSite, "Lordalia.config"), "<?xml version=\"1.0\" standalone=\"yes\"?>\n<Config xmlns=\"http://tempuri.org/Config.xsd\">\n  <AppSettings ConnectionString=\""
            + DatabaseHandler.ConnectionString + "\" ProviderFactory=\"" + DatabaseHandler.ProviderFactoryName + "\" />\n</Config>\n");

        TcpListener lProbe = new TcpListener(IPAddress.Loopback, 0);
        lProbe.Start();
        int lPort = ((IPEndPoint)lProbe.LocalEndpoint).Port;
        lProbe.Stop();
        mHost = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(lBin, "AsmxHost.exe") + "\" " + lPort + " \"" + lSite + "\"")
        {
            UseShellExecute = false, WorkingDirectory = lSite, RedirectStandardOutput = true, RedirectStandardError = true
        });
        mHost.OutputDataReceived += (s, e) => { };
        mHost.ErrorDataReceived += (s, e) => { };
        mHost.BeginOutputReadLine();
        mHost.BeginErrorReadLine();
        string lUrl = "http://127.0.0.1:" + lPort + "/crs/pms2web.asmx";
        for (int i = 0; ; i++)
        {
            try
            {
                using (WebClient lClient = new WebClient()) lClient.DownloadString(lUrl + "?WSDL");
                break;
            }
            catch (WebException) when (i < 120 && !mHost.HasExited)
            {
                Thread.Sleep(500);
            }
        }

        using (var lDB = DatabaseHandler.GetDatabaseHandler())
        {
            lDB.CreateCommand("UPDATE SdlInterfaces SET CRSAddress=@CRSAddress, CRSSync=1 WHERE VenueID=1");
            lDB.AddParameter("@CRSAddress", DbType.String, lUrl, ParameterDirection.Input);
            lDB.ExecuteNonQuery();
        }
        Url = lUrl;
        HelpDeskUrl = "http://127.0.0.1:" + lPort + "/SHD2Web/SHD2Web.asmx";
        // the server's SHD2WEB proxy address (BelraBex.Properties.Settings, ShSERVER.exe.config's applicationSettings)
        ApplicationSettingsBase lSettings = (ApplicationSettingsBase)typeof(BelraBex.SyncSHD).Assembly.GetType("BelraBex.Properties.Settings").GetProperty("Default").GetValue(null, null);
        lSettings["BelraBex_SHD2WEB_SHD2WEB"] = HelpDeskUrl;
    }

    public void Dispose()
    {
        try { mHost.Kill(); } catch (Exception) { }
        mHost.WaitForExit(10000);
        try { Directory.Delete(mSite, true); } catch (Exception) { }
    }
}
