using System.Linq;
using System.Threading;
using JalvaVel;
using POSPrintingQueue;
using POSSlipsApi;
using PrintingService.SlipPrinters;
using Xunit;

namespace Small.Tests
{
    public class PrintQueueTests
    {
        [Fact]
        public void A_queued_slip_is_printed_and_reported_printed()
        {
            using (SlipsApiStandIn lApi = new SlipsApiStandIn())
            {
                lApi.Queue(1, "{\"SlipData\":[{\"SlipQueueID\":41,\"PrinterName\":\"Bar\",\"PrintRaw\":true,\"SlipText\":\"Table 4: 1 x Steak\"}]}");
                SdlCache.ActiveVenueID = 1;

                new QueueManager(lApi.BaseUrl).PrintSlips().Wait();

                SpooledJob lJob = Spool.Jobs.Single(j => j.Text == "Table 4: 1 x Steak");
                Assert.Equal("Bar", lJob.PrinterName);
                Assert.Equal("Raw", lJob.Kind);
                // the report is sent without waiting for its answer
                for (int i = 0; i < 100 && lApi.Reports.Count == 0; i++) Thread.Sleep(50);
                Assert.Equal("{\"QueueID\":41,\"Printed\":true,\"FailureReason\":\"\"}", Assert.Single(lApi.Reports).ToString(Newtonsoft.Json.Formatting.None));
            }
        }
    }
}
