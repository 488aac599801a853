/*
 * Fetches pending print work for one venue from the API and carries it out on this machine. The
 * installed printer names are posted to get slips, formatted dockets and cash drawer openings,
 * which are handled in that order. Each item's success or failure is posted back by queue ID
 * without waiting. A failing item is reported and the loop moves on. Other errors are logged and
 * rethrown, unless their message mentions ServiceUnavailable.
 */
using Newtonsoft.Json;
using POSPrintingQueue.Communication;
using POSPrintingQueue.Models;
using POSSlipBuilder.Models;
using PrintingService.SlipPrinters;
using JalvaVel;
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using System.Threading.Tasks;

namespace POSPrintingQueue
{
    public class QueueManager
    {
        private string mConnectionString = string.Empty;
        /// <summary>
        /// The venue ID is an int copied at construction, so a later change to the cache's active
        /// venue does not reach an existing manager.
        /// </summary>
        private int mVenueID = SdlCache.ActiveVenueID;

        /// <summary>
        /// pAPIUrl must be non-empty before any call is made, or GetCommunicationWrapper throws
        /// ArgumentException.
        /// </summary>
        public QueueManager(string pAPIUrl)
        {
            mVenueID = SdlCache.ActiveVenueID;
            mConnectionString = pAPIUrl;
        }

        private CommunicationWrapper GetCommunicationWrapper()
        {
            if (String.IsNullOrEmpty(mConnectionString))
                throw new ArgumentException("Connection string not set");

            // A new wrapper per call keeps each request's endpoint, method and body apart, since a
            // wrapper reuses one mutable request object across its calls.
            return new CommunicationWrapper(mConnectionString + "/POSApp/Slips/");
        }

        public Task PrintSlips()
        {
            // Runs the whole pass on the thread pool, so an exception rethrown from DoAllSlips
            // faults the returned task rather than reaching the caller directly.
            return Task.Run(() => { DoAllSlips(); });
        }

        private void DoAllSlips()
        {
            try
            {
                // These names form the POST body; with no printers installed an empty JSON array
                // is sent.
                List<string> instPrinters = PrinterSettings.InstalledPrinters.Cast<string>().ToList();
                if (instPrinters == null || instPrinters.Count <= 0)
                    instPrinters = new List<string>();

                // A List<string> binds to the object overload, so the names go as one JSON array;
                // a non-200 reply throws from response validation with the status name in the
                // message.
                PrintingData printData = GetCommunicationWrapper().Post<PrintingData>("GetPOSPrintingData?pVenueID=" + mVenueID.ToString(), instPrinters);

                if (printData.SlipData != null && printData.SlipData.Count > 0)
                {
                    doSlipsToPrint(printData.SlipData);
                }

                if (printData.DocketData != null && printData.DocketData.Count > 0)
                {
                    doFormattedDocketsToPrint(printData.DocketData);
                }

                if (printData.CashDrawerData != null && printData.CashDrawerData.Count > 0)
                {
                    doCashDrawersToOpen(printData.CashDrawerData);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void doSlipsToPrint(List<SlipData> pSlips)
        {
            try
            {
                if (pSlips == null || pSlips.Count <= 0)
                {
                    return;
                }

                foreach (var thisSlip in pSlips)
                {
                    // Raw slips go straight to the named printer as text; other slips are laid out
                    // by FormattedPrinting according to their SlipType.
                    if (thisSlip.PrintRaw)
                    {
                        try
                        {
                            UnformattedPrinting raw = new UnformattedPrinting();
                            raw.Print(thisSlip.PrinterName, thisSlip.SlipText);
                            // This is reported only after Print returns, and with no reason the
                            // entry is marked printed.
                            updatePrintQueue(thisSlip.SlipQueueID);
                        }
                        catch (Exception ex)
                        {
                            // The failure reason is taken from the inner exception's message, or
                            // from the exception itself when it has no inner one.
                            updatePrintQueue(thisSlip.SlipQueueID, (ex.InnerException ?? ex).Message);
                        }
                    }
                    else
                    {
                        try
                        {
                            FormattedPrinting fp = new FormattedPrinting();
                            fp.Print(thisSlip.SlipType, thisSlip.PrinterName, thisSlip.SlipText);
                            updatePrintQueue(thisSlip.SlipQueueID);
                        }
                        catch (Exception ex)
                        {
                            updatePrintQueue(thisSlip.SlipQueueID, (ex.InnerException ?? ex).Message);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Response validation puts the HTTP status name into the exception text, so a 503
                // reply shows ServiceUnavailable here; such errors end the pass quietly, while
                // others are logged and rethrown.
                if (ex.Message.Contains("ServiceUnavailable"))
                    return;
                SdlDB.WriteLog(ex, SdlDB.LogType.Error);
                throw;
            }
        }

        private void doFormattedDocketsToPrint(List<DocketConstructionData> pDockets)
        {
            try
            {
                if (pDockets == null || pDockets.Count <= 0)
                {
                    return;
                }

                foreach (var d in pDockets)
                {
                    try
                    {
                        // The docket data is first built into a PrintDocument, which
                        // FormattedPrinting then prints.
                        System.Drawing.Printing.PrintDocument fd = new POSSlipBuilder.Formatted.DocketSlip().GetPrintDocument(d);
                        FormattedPrinting fp = new FormattedPrinting();
                        fp.Print(fd);
                        updatePrintQueue(d.SlipQueueID);
                    }
                    catch (Exception ex)
                    {
                        updatePrintQueue(d.SlipQueueID, (ex.InnerException ?? ex).Message);
                    }
                }
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains("ServiceUnavailable"))
                    return;
                SdlDB.WriteLog(ex, SdlDB.LogType.Error);
                throw;
            }
        }

        private void doCashDrawersToOpen(List<CashDrawerConstructionData> pDrawerItems)
        {
            try
            {
                if (pDrawerItems == null || pDrawerItems.Count <= 0)
                {
                    return;
                }

                foreach (var c in pDrawerItems)
                {
                    try
                    {
                        string PrinterName = "";
                        // A missing printer name becomes an empty string rather than null, and a
                        // present one is Unicode-normalized before use.
                        if (!String.IsNullOrEmpty(c.PrinterName))
                            PrinterName = c.PrinterName.Normalize();

                        CashDrawer.OpenCashDrawer(PrinterName);
                        updatePrintQueue(c.SlipQueueID);
                    }
                    catch (Exception ex)
                    {
                        updatePrintQueue(c.SlipQueueID, (ex.InnerException ?? ex).Message);
                    }
                }
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains("ServiceUnavailable"))
                    return;
                SdlDB.WriteLog(ex, SdlDB.LogType.Error);
                throw;
            }
        }

        /// <summary>
        /// Printed follows from the reason: the default empty reason gives Printed true, while a
        /// reason such as "Paper out" gives Printed false with that text as FailureReason.
        /// </summary>
        private void updatePrintQueue(int pQueueID, string pReason = "")
        {
            try
            {
                var model = new UpdateQueueModel()
                {
                    QueueID = pQueueID,
                    Printed = String.IsNullOrEmpty(pReason),
                    FailureReason = pReason
                };
                // The update is sent without waiting and its response is ignored, so a rejected
                // update raises nothing here; only errors while building the wrapper or request
                // reach the catch below.
                GetCommunicationWrapper().PostAsync("UpdatePrinterQueue?pVenueID=" + mVenueID.ToString(), model);
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains("ServiceUnavailable"))
                    return;
                SdlDB.WriteLog(ex, SdlDB.LogType.Error);
                throw;
            }
        }


    }
}
