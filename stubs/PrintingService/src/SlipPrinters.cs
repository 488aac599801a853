// Stand-in for PrintingService.SlipPrinters, the POS slip printers (raw ESC/POS text, formatted slips,
// PrintDocuments) and the cash drawer kick. No printer is attached here: every job goes to Spool, a
// PrintDocument's pages are drawn onto a bitmap so its page code runs, and a job without a
// printer name fails the way a missing printer does.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Reflection;

namespace PrintingService.SlipPrinters
{
    public class SpooledJob
    {
        public string Kind;          // "Raw", "Formatted", "Document" or "CashDrawer"
        public string PrinterName;
        public string Text;
        public int SlipType;
        public int Pages;
    }

    public static class Spool
    {
        public static readonly List<SpooledJob> Jobs = new List<SpooledJob>();

        internal static void Add(SpooledJob job)
        {
            if (string.IsNullOrEmpty(job.PrinterName))
                throw new InvalidPrinterException(new PrinterSettings { PrinterName = "" });
            lock (Jobs) Jobs.Add(job);
        }
    }

    public class UnformattedPrinting
    {
        public void Print(string pPrinterName, string pText)
        {
            Spool.Add(new SpooledJob { Kind = "Raw", PrinterName = pPrinterName, Text = pText });
        }
    }

    public class FormattedPrinting
    {
        public void Print(int pSlipType, string pPrinterName, string pText)
        {
            Spool.Add(new SpooledJob { Kind = "Formatted", PrinterName = pPrinterName, Text = pText, SlipType = pSlipType });
        }

        /// <summary>Renders the document's pages onto an 80 mm slip-sized bitmap (no printer needed) and spools it.</summary>
        public void Print(PrintDocument pDocument)
        {
            int pages = 0;
            MethodInfo onPrintPage = typeof(PrintDocument).GetMethod("OnPrintPage", BindingFlags.Instance | BindingFlags.NonPublic);
            using (Bitmap page = new Bitmap(315, 1100))
            using (Graphics g = Graphics.FromImage(page))
            {
                PrintPageEventArgs e;
                do
                {
                    g.Clear(Color.White);
                    e = new PrintPageEventArgs(g, new Rectangle(10, 10, 295, 1080), new Rectangle(0, 0, 315, 1100), null);
                    onPrintPage.Invoke(pDocument, new object[] { e });
                    pages++;
                } while (e.HasMorePages && !e.Cancel);
            }
            Spool.Add(new SpooledJob { Kind = "Document", PrinterName = pDocument.PrinterSettings.PrinterName, Text = pDocument.DocumentName, Pages = pages });
        }
    }

    public static class CashDrawer
    {
        public static void OpenCashDrawer(string pPrinterName)
        {
            Spool.Add(new SpooledJob { Kind = "CashDrawer", PrinterName = pPrinterName });
        }
    }
}
