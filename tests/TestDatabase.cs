using System;
using System.IO;
using System.Linq;
using DatabaseHandlers;
using SqlServerStandIn;

/// <summary>
/// The tests' own database on the stand-in's cluster: LORDALIA_TESTDB (default lordalia_test), which
/// scripts/build-and-test.sh makes afresh from the schema for each run. The programs' database (lordalia) is never
/// reached by a test, not even through another database name the stand-in falls back from.
/// </summary>
internal static class TestDatabase
{
    public static readonly string Name = Environment.GetEnvironmentVariable("LORDALIA_TESTDB") ?? "lordalia_test";

    /// <summary>The help desk's database of the tests (LanteLio), made afresh with Name.</summary>
    public static readonly string HelpDeskName = Name + "_hd";

    public static void Use()
    {
        DatabaseHandler.ConnectionString = "Host=127.0.0.1;Port=" + (Environment.GetEnvironmentVariable("LORDALIA_PGPORT") ?? "5433")
            + ";Database=" + Name + ";Username=lordalia;Password=lordalia";
        DatabaseHandler.ProviderFactoryName = "SqlServerStandIn.StandInProviderFactory, SqlServerStandIn";
        StandInConnection.FallbackDatabase = Name;
        // LanteLio takes its database from the DBNAME line of SemperSHD.config beside it
        string lConfig = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SemperSHD.config");
        string[] lLines = File.Exists(lConfig) ? File.ReadAllLines(lConfig).Where(l => l.Trim() != "" && !l.StartsWith("DBNAME=")).ToArray() : new string[0];
        File.WriteAllLines(lConfig, lLines.Concat(new[] { "DBNAME=" + HelpDeskName }));
    }
}
