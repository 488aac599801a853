using System.Linq;
using JalvaVel;
using POSPrintingQueue;
using PrintingService.SlipPrinters;
using Xunit;

namespace Small.Tests
{
    public class PrintQueueTests
    {
        [Fact]
        public void A_queued_slip_is_printed_and_reported_printed()
        {
            using (LoopbackHttp lApi = new LoopbackHttp())
            {
                lApi.Answer = pPath => pPath.Contains("GetPOSPrintingData")
                    ? "{\"SlipData\":[{\"SlipQueueID\":41,\"PrinterName\":\"Bar\",\"PrintRaw\":true,\"SlipText\":\"Table 4: 1 x Steak\"}]}"
                    : "";
                SdlCache.ActiveVenueID = 1;

                new QueueManager(lApi.BaseUrl.TrimEnd('/')).PrintSlips().Wait();

                SpooledJob lJob = Spool.Jobs.Single(j => j.Text == "Table 4: 1 x Steak");
                Assert.Equal("Bar", lJob.PrinterName);
                Assert.Equal("Raw", lJob.Kind);
                string lReport = lApi.WaitFor("/POSApp/Slips/UpdatePrinterQueue?pVenueID=1");
                Assert.NotNull(lReport);
                Assert.Contains("\"QueueID\":41,\"Printed\":true", lReport);
            }
        }
    }
}
