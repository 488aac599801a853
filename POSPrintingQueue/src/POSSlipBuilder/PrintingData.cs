using System.Collections.Generic;

namespace POSSlipBuilder.Models
{
    /// <summary>
    /// Answer of GetPOSPrintingData: the venue's pending print jobs for this machine's printers. A group the
    /// server has nothing for may come as null.
    /// </summary>
    public class PrintingData
    {
        public List<SlipData> SlipData { get; set; }
        public List<DocketConstructionData> DocketData { get; set; }
        public List<CashDrawerConstructionData> CashDrawerData { get; set; }
    }

    /// <summary>One queued slip: PrintRaw sends SlipText to the printer as it is, else it is laid out by SlipType.</summary>
    public class SlipData
    {
        public int SlipQueueID { get; set; }
        public string PrinterName { get; set; }
        public bool PrintRaw { get; set; }
        public int SlipType { get; set; }
        public string SlipText { get; set; }
    }

    /// <summary>One queued kitchen or bar docket, printed as a formatted document of its text lines.</summary>
    public class DocketConstructionData
    {
        public int SlipQueueID { get; set; }
        public string PrinterName { get; set; }
        public string DocketText { get; set; }
    }

    /// <summary>One queued cash-drawer kick through the printer the drawer hangs on.</summary>
    public class CashDrawerConstructionData
    {
        public int SlipQueueID { get; set; }
        public string PrinterName { get; set; }
    }
}
