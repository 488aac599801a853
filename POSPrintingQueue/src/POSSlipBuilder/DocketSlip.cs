using System;
using System.Drawing;
using System.Drawing.Printing;
using POSSlipBuilder.Models;

namespace POSSlipBuilder.Formatted
{
    /// <summary>
    /// Lays a docket out for its printer: the docket's text lines in a fixed-width font, as many pages as they
    /// need.
    /// </summary>
    public class DocketSlip
    {
        public PrintDocument GetPrintDocument(DocketConstructionData pDocket)
        {
            string[] lines = (pDocket.DocketText ?? "").Replace("\r\n", "\n").Split('\n');
            int next = 0;

            PrintDocument doc = new PrintDocument();
            doc.DocumentName = "Docket " + pDocket.SlipQueueID.ToString();
            // Mono takes the name and then looks the printer up in CUPS, throwing for one it doesn't know (.NET leaves
            // IsValid false): the name stays set and the printer tells whether it prints.
            try { doc.PrinterSettings.PrinterName = pDocket.PrinterName; } catch (NullReferenceException) { }
            doc.PrintPage += (sender, e) =>
            {
                using (Font font = new Font(FontFamily.GenericMonospace, 9f))
                {
                    float lineHeight = font.GetHeight(e.Graphics);
                    float y = e.MarginBounds.Top;
                    while (next < lines.Length && y + lineHeight <= e.MarginBounds.Bottom)
                    {
                        e.Graphics.DrawString(lines[next++], font, Brushes.Black, e.MarginBounds.Left, y);
                        y += lineHeight;
                    }
                }
                e.HasMorePages = next < lines.Length;
            };
            return doc;
        }
    }
}
