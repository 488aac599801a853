extern alias JalvaVelClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using Xunit;
using Client = JalvaVelClient::JalvaVel;

namespace Server.Tests
{
    /// <summary>
    /// The server program's ServiceHost on 127.0.0.1 over the database stand-in (scripts/start-db.sh), and the client's
    /// channel to it (SdlDB.GetDBServer: BasicHttpBinding, no security, the client's quotas).
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        public readonly ServiceHost Host;
        public readonly Client.LordaliaWCF.ILordaliaServer Server;

        public ServerFixture()
        {
            DatabaseHandler.ConnectionString = "Host=127.0.0.1;Port=5433;Database=lordalia;Username=lordalia;Password=lordalia";
            DatabaseHandler.ProviderFactoryName = "SqlServerStandIn.StandInProviderFactory, SqlServerStandIn";
            SeedVenue();
            string lAddress = "127.0.0.1:" + FreePort() + "/LordaliaServer";
            Host = ShSERVER.Program.StartHost(lAddress);
            Server = Client.SdlDB.GetDBServer(lAddress);
        }

        // The venue settings that SdlVenueInfo.Load reads without a NULL check; the seeded venue row leaves them NULL.
        private static readonly string[] VenueNumbers = {
                "AllocationDays", "TomsaPercentage", "YearEnd", "LinesToSkip", "ConfDepositPercentage", "ConfPaymentPercentage", "ConfPaymentDays", "Latitude",
                "Longitude", "ReserSkin", "SrvPortNo", "DepositDateType", "DepositAccType", "InvoiceSummariseAcc", "PastelCatagory", "InvoiceSummariseNonAcc",
                "InvoiceDisplayAcc", "InvoiceDisplayPayExp", "InvoiceSummarisePayExp", "InvoiceFormat", "ConfDepositDays", "DefaultCountryID", "DefaultTitleID", "ProformaFormat",
                "QuotationFormat", "WaitlistFormat", "DepositFormat" };
        private static readonly string[] VenueTexts = {
                "WebService", "WebDescription", "TentativeText", "ResResponsibleText", "VenueSupport", "InvoiceDescAcc", "InvoiceDescNonAcc" };
        private static readonly string[] VenueGuids = { "WebCGUIDno", "WebVGUIDno" };

        /// <summary>Seeds the venue's settings (0, empty text, a new GUID) where venue 1 has none, and user 1's.</summary>
        private static void SeedVenue()
        {
            List<string> lSets = new List<string>();
            foreach (string lColumn in VenueNumbers) lSets.Add(lColumn + "=ISNULL(" + lColumn + ",0)");
            foreach (string lColumn in VenueTexts) lSets.Add(lColumn + "=ISNULL(" + lColumn + ",N'')");
            foreach (string lColumn in VenueGuids) lSets.Add(lColumn + "=ISNULL(" + lColumn + ",@" + lColumn + ")");
            // The review scores are read as real (Single); NULL reads as 0, the schema's decimal default does not.
            lSets.Add("ReviewTotalScore=NULL");
            lSets.Add("ReviewValueScore=NULL");
            using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler())
            {
                lDB.CreateCommand("UPDATE SdVenues SET " + string.Join(",", lSets) + " WHERE VenueID=1");
                foreach (string lColumn in VenueGuids) lDB.AddParameter("@" + lColumn, DbType.Guid, Guid.NewGuid(), ParameterDirection.Input);
                lDB.ExecuteNonQuery();
                // The seeded user's cell sizes, read as bytes by SdlUser.Load.
                lDB.CreateCommand("UPDATE SdUsers SET PrefCellSize=ISNULL(PrefCellSize,0),PrefRoomDescSize=ISNULL(PrefRoomDescSize,0) WHERE UserID=1");
                lDB.ExecuteNonQuery();
            }
        }

        private static int FreePort()
        {
            TcpListener lListener = new TcpListener(IPAddress.Loopback, 0);
            lListener.Start();
            int lPort = ((IPEndPoint)lListener.LocalEndpoint).Port;
            lListener.Stop();
            return lPort;
        }

        public void Dispose()
        {
            try { ((IClientChannel)Server).Abort(); } catch (Exception) { }
            Host.Abort();
            DatabaseHandler.ConnectionString = null;
            DatabaseHandler.ProviderFactoryName = null;
        }
    }

    [CollectionDefinition("Server")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }
}
