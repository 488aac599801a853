// Stands in for the raw-printing calls of winspool.drv (OpenPrinter, StartDocPrinter, StartPagePrinter, WritePrinter,
// EndPagePrinter, EndDocPrinter, ClosePrinter), which only Windows has. A document's bytes are collected between
// StartDocPrinter and EndDocPrinter and then appended, unchanged, to <spool folder>/<printer name>.raw: the spool folder
// is the WINSPOOL_DIR environment variable, else <temp>/winspool. Return values follow winspool: nonzero for success.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace Winspool
{
    public static class RawPrinting
    {
        private class Job
        {
            public string PrinterName;
            public MemoryStream Data;
        }

        private static readonly Dictionary<long, Job> mJobs = new Dictionary<long, Job>();
        private static long mLastHandle;

        public static string SpoolFolder
        {
            get
            {
                string lFolder = Environment.GetEnvironmentVariable("WINSPOOL_DIR");
                return string.IsNullOrEmpty(lFolder) ? Path.Combine(Path.GetTempPath(), "winspool") : lFolder;
            }
        }

        /// <summary>
        /// Any non-empty name opens in this stub and pDefault is ignored, unlike winspool, whose
        /// OpenPrinter fails for a printer that is not installed.
        /// </summary>
        public static long OpenPrinter(string pPrinterName, ref IntPtr phPrinter, int pDefault)
        {
            if (string.IsNullOrEmpty(pPrinterName)) return 0;
            lock (mJobs)
            {
                long h = ++mLastHandle;
                mJobs[h] = new Job { PrinterName = pPrinterName };
                phPrinter = new IntPtr(h);
            }
            return 1;
        }

        /// <summary>
        /// This stub always returns 1 and ignores the level, document name and data type, whereas
        /// winspool's StartDocPrinter returns the new print job's identifier.
        /// </summary>
        public static long StartDocPrinter(IntPtr hPrinter, int pLevel, string pDocName, string pDataType)
        {
            Job j = find(hPrinter);
            if (j == null) return 0;
            j.Data = new MemoryStream();
            return 1;
        }

        public static long StartPagePrinter(IntPtr hPrinter)
        {
            return find(hPrinter) == null ? 0 : 1;
        }

        public static bool WritePrinter(IntPtr hPrinter, IntPtr pBytes, int dwCount, out int dwWritten)
        {
            dwWritten = 0;
            Job j = find(hPrinter);
            if (j == null || j.Data == null || dwCount < 0) return false;
            byte[] lBytes = new byte[dwCount];
            Marshal.Copy(pBytes, lBytes, 0, dwCount);
            j.Data.Write(lBytes, 0, dwCount);
            dwWritten = dwCount;
            return true;
        }

        /// <summary>The ANSI form: writes the first pCount characters of pData as single bytes.</summary>
        public static long WritePrinter(IntPtr hPrinter, string pData, int pCount, ref int pcWritten)
        {
            pcWritten = 0;
            Job j = find(hPrinter);
            if (j == null || j.Data == null || pData == null) return 0;
            byte[] lBytes = System.Text.Encoding.Default.GetBytes(pData.Substring(0, Math.Min(pCount, pData.Length)));
            j.Data.Write(lBytes, 0, lBytes.Length);
            pcWritten = lBytes.Length;
            return 1;
        }

        public static long EndPagePrinter(IntPtr hPrinter)
        {
            return find(hPrinter) == null ? 0 : 1;
        }

        public static long EndDocPrinter(IntPtr hPrinter)
        {
            Job j = find(hPrinter);
            if (j == null || j.Data == null) return 0;
            Directory.CreateDirectory(SpoolFolder);
            string lFile = Path.Combine(SpoolFolder, string.Join("_", j.PrinterName.Split(Path.GetInvalidFileNameChars())) + ".raw");
            using (FileStream fs = new FileStream(lFile, FileMode.Append, FileAccess.Write))
            {
                j.Data.WriteTo(fs);
            }
            j.Data = null;
            return 1;
        }

        public static long ClosePrinter(IntPtr hPrinter)
        {
            lock (mJobs)
            {
                return mJobs.Remove(hPrinter.ToInt64()) ? 1 : 0;
            }
        }

        private static Job find(IntPtr hPrinter)
        {
            lock (mJobs)
            {
                Job j;
                return mJobs.TryGetValue(hPrinter.ToInt64(), out j) ? j : null;
            }
        }
    }
}
