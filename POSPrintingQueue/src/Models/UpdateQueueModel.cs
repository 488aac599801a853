/*
 * Request body that reports whether one queued print job printed, and why not.
 */
using System;

namespace POSPrintingQueue.Models
{
    public class UpdateQueueModel
    {
        public int QueueID { get; set; }
        public Boolean Printed { get; set; }
        public String FailureReason { get; set; }

    }
}
