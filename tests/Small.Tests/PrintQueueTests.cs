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
        public void A_queued_slip_and_docket_are_printed_and_reported_printed()
        {
            using (SlipsApiStandIn lApi = new SlipsApiStandIn())
            {
                lApi.Queue(1, "{\"SlipData\":[{\"SlipQueueID\":41,\"PrinterName\":\"Bar\",\"PrintRaw\":true,\"SlipText\":\"Table 4: 1 x Steak\"}],\"DocketData\":[{\"SlipQueueID\":42,\"PrinterName\":\"Kitchen\",\"DocketText\":\"Table 4\\n1 x Steak\"}]}");
                SdlCache.ActiveVenueID = 1;

                // PrintSlips returns a task, and waiting on it ensures the spool jobs exist before
                // the asserts run.
                new QueueManager(lApi.BaseUrl).PrintSlips().Wait();

                SpooledJob lJob = Spool.Jobs.Single(j => j.Text == "Table 4: 1 x Steak");
                Assert.Equal("Bar", lJob.PrinterName);
                Assert.Equal("Raw", lJob.Kind);
                // The docket is found in the spool by the text "Docket 42", which carries its
                // SlipQueueID, rather than by its DocketText.
                Assert.Equal("Kitchen", Spool.Jobs.Single(j => j.Text == "Docket 42").PrinterName);
                // the report is sent without waiting for its answer
                for (int i = 0; i < 100 && lApi.Reports.Count < 2; i++) Thread.Sleep(50);
                // The reports are sorted, so the order in which they arrive does not matter.
                Assert.Equal(new[] { "{\"QueueID\":41,\"Printed\":true,\"FailureReason\":\"\"}", "{\"QueueID\":42,\"Printed\":true,\"FailureReason\":\"\"}" },
                    lApi.Reports.Select(r => r.ToString(Newtonsoft.Json.Formatting.None)).OrderBy(r => r));
            }
        }
    }
}
