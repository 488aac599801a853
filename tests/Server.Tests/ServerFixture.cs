extern alias JalvaVelClient;
using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using DatabaseHandlers;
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
            TestDatabase.Use();
            string lAddress = "127.0.0.1:" + FreePort() + "/LordaliaServer";
            // The host takes the opening thread's synchronization context: none, so that its calls never wait for a
            // forms thread that a test holds (a form made earlier on this thread installs one).
            System.Threading.SynchronizationContext lContext = System.Threading.SynchronizationContext.Current;
            System.Threading.SynchronizationContext.SetSynchronizationContext(null);
            Host = ShSERVER.Program.StartHost(lAddress);
            System.Threading.SynchronizationContext.SetSynchronizationContext(lContext);
            Server = Client.SdlDB.GetDBServer(lAddress);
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
