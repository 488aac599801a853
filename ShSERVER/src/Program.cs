using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using BelraBex;
using JalvaVel.LordaliaWCF;

namespace ShSERVER
{
    /// <summary>
    /// The server program: hosts the ILordaliaServer service that the client reaches through SdlDB.DBServer
    /// (BasicHttpBinding, no security, the client's quotas) at the address of its settings, loads the active venue
    /// into the server's cache and runs the background jobs.
    /// </summary>
    public static class Program
    {
        private static readonly ManualResetEvent mStop = new ManualResetEvent(false);

        [STAThread]
        public static int Main(string[] args)
        {
            // An address on the command line (host:port/path) takes the place of the DBServerString setting.
            string lAddress = args.Length > 0 ? args[0] : Properties.Settings.Default.DBServerString;
            ServiceHost lHost;
            try
            {
                lHost = StartHost(lAddress);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("The LordaliaServer service could not start on http://" + lAddress + ": " + ex.Message);
                return 1;
            }
            Console.WriteLine("LordaliaServer listening on http://" + lAddress);

            try
            {
                SdlVenueInfo lVenue = SdlCache.ActiveVenue;
                Console.WriteLine("Active venue: " + lVenue.VenueID + " " + lVenue.Name);
                BackgroundJobs.Start();
            }
            catch (Exception ex)
            {
                // The service answers without a venue row too (a new database); the jobs need one.
                Console.Error.WriteLine("No active venue, background jobs not started: " + ex.Message);
                SBase.Utils.WriteLog(ex);
            }

            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; mStop.Set(); };
            mStop.WaitOne();
            BackgroundJobs.Stop();
            lHost.Close();
            return 0;
        }

        /// <summary>Stops a Main that waits (used by a test or an embedding program).</summary>
        public static void Stop()
        {
            mStop.Set();
        }

        /// <summary>
        /// The binding the client's SdlDB.GetDBServer uses: BasicHttpBinding, security none, maximal quotas and
        /// four-day timeouts.
        /// </summary>
        public static BasicHttpBinding CreateBinding()
        {
            return new BasicHttpBinding()
            {
                Security = { Mode = BasicHttpSecurityMode.None },
                MaxBufferPoolSize = int.MaxValue,
                MaxReceivedMessageSize = int.MaxValue,
                MaxBufferSize = int.MaxValue,
                ReaderQuotas = { MaxDepth = int.MaxValue, MaxArrayLength = int.MaxValue, MaxBytesPerRead = int.MaxValue, MaxNameTableCharCount = int.MaxValue, MaxStringContentLength = int.MaxValue },
                ReceiveTimeout = new TimeSpan(4, 0, 0, 0),
                SendTimeout = new TimeSpan(4, 0, 0, 0)
            };
        }

        /// <summary>Opens a ServiceHost for LordaliaServer on http://pAddress (host:port/path).</summary>
        public static ServiceHost StartHost(string pAddress)
        {
            ServiceHost lHost = new ServiceHost(typeof(LordaliaServer));
            ServiceEndpoint lEndpoint = lHost.AddServiceEndpoint(typeof(ILordaliaServer), CreateBinding(), "http://" + pAddress);
            foreach (OperationDescription lOperation in lEndpoint.Contract.Operations)
            {
                DataContractSerializerOperationBehavior lBehavior = lOperation.Behaviors.Find<DataContractSerializerOperationBehavior>();
                if (lBehavior != null)
                {
                    lBehavior.MaxItemsInObjectGraph = int.MaxValue;
                }
            }
            ServiceDebugBehavior lDebug = lHost.Description.Behaviors.Find<ServiceDebugBehavior>();
            if (lDebug == null)
            {
                lDebug = new ServiceDebugBehavior();
                lHost.Description.Behaviors.Add(lDebug);
            }
            // The client shows the server's message when a call fails.
            lDebug.IncludeExceptionDetailInFaults = true;
            lHost.Open();
            return lHost;
        }
    }
}
