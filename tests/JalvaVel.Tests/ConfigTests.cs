/*
 * Checks how SdlDB finds its server address and web-service URLs. Each test writes a config file
 * where the code is expected to look, asserts on the value SdlDB reads from it, and deletes the
 * file in a finally block so no later test reads it. The class is in the "SdlDB" collection, so
 * xUnit does not run it alongside other classes that change SdlDB's static state.
 */
using System;
using System.IO;
using BelraBex;
using JalvaVel;
using Xunit;

namespace JalvaVel.Tests
{
    [Collection("SdlDB")]
    public class ConfigTests
    {
        [Fact]
        public void HostAddressIsTheDBServerStringOfLordaliaConfig()
        {
            // The host lookup is expected to read the config file from the AppDomain's base
            // directory, so the test writes it there.
            string lFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lordalia.config");
            File.WriteAllText(lFile, "<?xml version=\"1.0\" standalone=\"yes\"?>\n<Config xmlns=\"http://tempuri.org/Config.xsd\">\n" +
                "  <AppSettings DBServerString=\"127.0.0.1:8000/LordaliaServer\" ConnectionString=\"Data Source=127.0.0.1\\lordalia;Initial Catalog=Lordalia0101b;\" />\n</Config>\n");
            try
            {
                // When DBServerString is present, it is returned exactly as written and the
                // ConnectionString is not consulted.
                Assert.Equal("127.0.0.1:8000/LordaliaServer", SdlDB.getHostAddress());
            }
            finally
            {
                File.Delete(lFile);
            }
        }

        [Fact]
        public void WithoutDBServerStringTheHostComesFromTheConnectionString()
        {
            string lFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lordalia.config");
            File.WriteAllText(lFile, "<?xml version=\"1.0\" standalone=\"yes\"?>\n<Config xmlns=\"http://tempuri.org/Config.xsd\">\n" +
                "  <AppSettings ConnectionString=\"Data Source=DBHOST\\lordalia;Initial Catalog=Lordalia0101b;\" />\n</Config>\n");
            // The lookup runs from an empty temporary working directory. The finally block
            // restores the old directory before deleting the temporary one.
            string lCwd = Directory.GetCurrentDirectory();
            string lTemp = Path.Combine(Path.GetTempPath(), "jv-config-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(lTemp);
            Directory.SetCurrentDirectory(lTemp);
            try
            {
                // With no DBServerString, the host is the Data Source part before the backslash,
                // followed by port 8000 and the server path. For example, "DBHOST\lordalia"
                // becomes "DBHOST:8000/LordaliaServer".
                Assert.Equal("DBHOST:8000/LordaliaServer", SdlDB.getHostAddress());
            }
            finally
            {
                Directory.SetCurrentDirectory(lCwd);
                Directory.Delete(lTemp, true);
                File.Delete(lFile);
            }
        }

        [Fact]
        public void TheWebServiceAddressesComeFromSemperSHDConfigBesideTheLibrary()
        {
            // This file goes beside the SdlDB assembly, not in the base directory as in the tests
            // above.
            string lFile = Path.Combine(Path.GetDirectoryName(typeof(SdlDB).Assembly.Location), "SemperSHD.config");
            File.WriteAllText(lFile, "GuestAPI=http://127.0.0.1:8081/GuestAPI/GuestAPI.asmx\nSHD2WEB=http://127.0.0.1:8081/SHD2Web/SHD2Web.asmx\nLordaliaAPI=http://127.0.0.1:8081/LordaliaAPI\n");
            try
            {
                // Only the constructor is called here; the asserts then read the static properties
                // it is expected to fill from the file.
                new SdlDB(Enums.ShAppTypes.LordaliaWeb);

                Assert.Equal("http://127.0.0.1:8081/GuestAPI/GuestAPI.asmx", SdlDB.GuestAPI.Url);
                Assert.Equal("http://127.0.0.1:8081/SHD2Web/SHD2Web.asmx", SdlDB.SHD2WEB.Url);
                Assert.Equal("http://127.0.0.1:8081/LordaliaAPI", SdlDB.LordaliaAPIConnection);
            }
            finally
            {
                File.Delete(lFile);
            }
        }
    }
}
