// Stands in for the report server's ReportExecution2005 client (Microsoft.Reporting.WinForms.Internal.Soap.
// ReportingServices2005.Execution in ReportViewer), which can't be had here. LoadReport and
// SetExecutionParameters keep what they are given; Render gives back a one-page PDF (PDFsharp) for the
// "PDF" format, since no report server renders the report.
using System;
using System.IO;
using System.Net;
using PdfSharp.Pdf;

namespace Microsoft.Reporting.WinForms.Internal.Soap.ReportingServices2005.Execution
{
    public class ParameterValue
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public class Warning
    {
        public string Code { get; set; }
        public string Message { get; set; }
    }

    public class ReportExecutionService : IDisposable
    {
        /// <summary>
        /// Url and Credentials are only held here; the real proxy sends each call to Url under
        /// Credentials, while this stub contacts nothing.
        /// </summary>
        public string Url { get; set; }
        public ICredentials Credentials { get; set; }
        public string ReportPath { get; private set; }
        public ParameterValue[] Parameters { get; private set; }

        public void LoadReport(string Report, string HistoryID)
        {
            if (string.IsNullOrEmpty(Report))
                throw new ArgumentException("No report path given", "Report");
            ReportPath = Report;
        }

        public void SetExecutionParameters(ParameterValue[] Parameters, string ParameterLanguage)
        {
            if (ReportPath == null)
                throw new InvalidOperationException("LoadReport must come before SetExecutionParameters");
            this.Parameters = Parameters;
        }

        public byte[] Render(string Format, string DeviceInfo, out string Extension, out string MimeType, out string Encoding, out Warning[] Warnings, out string[] StreamIds)
        {
            if (ReportPath == null)
                throw new InvalidOperationException("LoadReport must come before Render");
            // Only PDF renders in this stub; the real service also renders formats such as EXCEL,
            // IMAGE and XML.
            if (!string.Equals(Format, "PDF", StringComparison.OrdinalIgnoreCase))
                throw new NotSupportedException("The stand-in renders PDF only");
            Extension = "pdf";
            MimeType = "application/pdf";
            Encoding = null;
            Warnings = new Warning[0];
            StreamIds = new string[0];
            PdfDocument document = new PdfDocument();
            document.Info.Title = ReportPath;
            document.AddPage();
            using (MemoryStream stream = new MemoryStream())
            {
                document.Save(stream, false);
                return stream.ToArray();
            }
        }

        public void Dispose()
        {
        }
    }
}
