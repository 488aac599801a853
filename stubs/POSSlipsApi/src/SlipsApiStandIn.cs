// Stand-in for the vendor's POS slip API that POSPrintingQueue (QueueManager) polls: a web server on 127.0.0.1
// that holds each venue's print queue and takes the printed reports. The shapes are POSPrintingQueue's (POSSlipBuilder.Models,
// POSPrintingQueue.Models):
// - POST <base>/POSApp/Slips/GetPOSPrintingData?pVenueID=N, body: this machine's printer names (a JSON list of strings).
//   Answers the venue's waiting jobs, {"SlipData":[...],"DocketData":[...],"CashDrawerData":[...]} (SlipData:
//   SlipQueueID, PrinterName, PrintRaw, SlipType, SlipText; DocketData: SlipQueueID, PrinterName, DocketText;
//   CashDrawerData: SlipQueueID, PrinterName) -- those for the posted printers, or all when the machine posts none --
//   and holds them as sent.
// - POST <base>/POSApp/Slips/UpdatePrinterQueue?pVenueID=N, body: {"QueueID":n,"Printed":b,"FailureReason":"..."}.
//   A printed job leaves the queue; a failed one waits again for the next poll. Each report is kept in Reports and
//   written to the console.
// Any other path answers 404, a body that is not JSON 400, both with {"Message":...} as the client reads errors.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace POSSlipsApi
{
    public class SlipsApiStandIn : IDisposable
    {
        private static readonly string[] cGroups = { "SlipData", "DocketData", "CashDrawerData" };

        /// <summary>One queued job: its group in the answer, the job as the answer carries it, and whether it was sent.</summary>
        private class QueuedJob
        {
            public int VenueID;
            public string Group;
            public JObject Job;
            public bool Sent;
        }

        private readonly HttpListener mListener = new HttpListener();
        private readonly List<QueuedJob> mQueue = new List<QueuedJob>();
        private int mNextQueueID = 1;

        public int Port { get; private set; }
        /// <summary>The address to give QueueManager (the LordaliaAPI setting): http://127.0.0.1:port/LordaliaAPI</summary>
        public string BaseUrl { get { return "http://127.0.0.1:" + Port + "/LordaliaAPI"; } }
        /// <summary>The reports taken (UpdatePrinterQueue bodies), in order.</summary>
        public readonly List<JObject> Reports = new List<JObject>();

        public SlipsApiStandIn(int pPort = 0)
        {
            if (pPort <= 0)
            {
                TcpListener lFree = new TcpListener(IPAddress.Loopback, 0);
                lFree.Start();
                pPort = ((IPEndPoint)lFree.LocalEndpoint).Port;
                lFree.Stop();
            }
            Port = pPort;
            mListener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            mListener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>Queues the jobs of a PrintingData JSON text for the venue; a job with no SlipQueueID gets the next one.</summary>
        public void Queue(int pVenueID, string pPrintingData)
        {
            JObject lData = JObject.Parse(pPrintingData);
            lock (mQueue)
                foreach (string lGroup in cGroups)
                    foreach (JObject lJob in (lData[lGroup] as JArray ?? new JArray()).OfType<JObject>())
                    {
                        int lID = (int?)lJob["SlipQueueID"] ?? 0;
                        if (lID <= 0) lJob["SlipQueueID"] = lID = mNextQueueID;
                        mNextQueueID = Math.Max(mNextQueueID, lID + 1);
                        mQueue.Add(new QueuedJob { VenueID = pVenueID, Group = lGroup, Job = lJob });
                    }
        }

        private void Serve()
        {
            while (mListener.IsListening)
            {
                HttpListenerContext lContext;
                try { lContext = mListener.GetContext(); } catch (Exception) { return; }
                int lStatus = 200;
                string lAnswer;
                try
                {
                    string lBody = new StreamReader(lContext.Request.InputStream).ReadToEnd();
                    int lVenueID;
                    int.TryParse(lContext.Request.QueryString["pVenueID"], out lVenueID);
                    string lPath = lContext.Request.Url.AbsolutePath;
                    if (lPath.EndsWith("/POSApp/Slips/GetPOSPrintingData"))
                        lAnswer = Waiting(lVenueID, JArray.Parse(lBody).Select(P => (string)P).ToList());
                    else if (lPath.EndsWith("/POSApp/Slips/UpdatePrinterQueue"))
                        lAnswer = Report(lVenueID, JObject.Parse(lBody));
                    else
                    {
                        lStatus = 404;
                        lAnswer = JsonConvert.SerializeObject(new { Message = "No resource at " + lPath });
                    }
                }
                catch (JsonException ex)
                {
                    lStatus = 400;
                    lAnswer = JsonConvert.SerializeObject(new { Message = "The request is invalid: " + ex.Message });
                }
                byte[] lBytes = Encoding.UTF8.GetBytes(lAnswer);
                lContext.Response.StatusCode = lStatus;
                lContext.Response.ContentType = "application/json; charset=utf-8";
                lContext.Response.OutputStream.Write(lBytes, 0, lBytes.Length);
                lContext.Response.Close();
            }
        }

        /// <summary>The venue's waiting jobs for the posted printers (all when none is posted), now held as sent.</summary>
        private string Waiting(int pVenueID, List<string> pPrinters)
        {
            JObject lAnswer = new JObject();
            foreach (string lGroup in cGroups) lAnswer[lGroup] = new JArray();
            lock (mQueue)
                foreach (QueuedJob lJob in mQueue.Where(J => J.VenueID == pVenueID && !J.Sent))
                    if (pPrinters.Count == 0 || pPrinters.Contains((string)lJob.Job["PrinterName"] ?? ""))
                    {
                        lJob.Sent = true;
                        ((JArray)lAnswer[lJob.Group]).Add(lJob.Job);
                    }
            return lAnswer.ToString(Formatting.None);
        }

        /// <summary>Takes one job's report: printed leaves the queue, failed waits again.</summary>
        private string Report(int pVenueID, JObject pReport)
        {
            int lID = (int?)pReport["QueueID"] ?? 0;
            bool lPrinted = (bool?)pReport["Printed"] ?? false;
            lock (mQueue)
            {
                QueuedJob lJob = mQueue.FirstOrDefault(J => J.VenueID == pVenueID && (int)J.Job["SlipQueueID"] == lID);
                if (lJob != null)
                {
                    if (lPrinted) mQueue.Remove(lJob); else lJob.Sent = false;
                }
                Reports.Add(pReport);
                Console.WriteLine("Venue " + pVenueID + ", job " + lID + (lJob == null ? " (not queued)" : " (" + lJob.Group + ", printer " + lJob.Job["PrinterName"] + ")")
                    + ": " + (lPrinted ? "printed" : "failed: " + pReport["FailureReason"]));
            }
            return "true";
        }

        public void Dispose()
        {
            mListener.Close();
        }

        /// <summary>Runs the API by hand: POSSlipsApi.exe [port] [jobs.json] [venue]; the file's jobs are queued for the venue (1).</summary>
        public static void Main(string[] args)
        {
            int lPort = args.Length > 0 ? Convert.ToInt32(args[0]) : 8091;
            using (SlipsApiStandIn lApi = new SlipsApiStandIn(lPort))
            {
                if (args.Length > 1)
                    lApi.Queue(args.Length > 2 ? Convert.ToInt32(args[2]) : 1, File.ReadAllText(args[1]));
                Console.WriteLine("POS slip API stand-in at " + lApi.BaseUrl + "/POSApp/Slips/ (" + lApi.mQueue.Count + " jobs queued); Enter stops it.");
                Console.ReadLine();
            }
        }
    }
}
