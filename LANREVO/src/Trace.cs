/*
 * Writes trace text files under SdlDB.TraceFileDirectory, grouped into a subfolder named for the
 * current date. NewTrace must be called first: it creates the file, writes a header and returns
 * the file name relative to that directory. AddText and AddTextList take that name and append
 * timestamped blocks.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;

namespace LANREVO
{
    public class Trace
    {
        public static void NewTrace(int pVenueID, int pChannelID, string pUrl, out String pTraceFileName)
        {
            String tBaseDir = SdlDB.TraceFileDirectory;

            DateTime tTrace = DateTime.Now;
            // The folder name uses the "dd-MMMM-yyyy" format, so the month name follows the
            // current culture; the folder is created only when missing.
            if (!Directory.Exists(tBaseDir + DateTime.Now.Date.ToString("dd-MMMM-yyyy")))
            {
                Directory.CreateDirectory(tBaseDir + DateTime.Now.Date.ToString("dd-MMMM-yyyy"));
            }

            tTrace = DateTime.Now;
            // The returned name carries the date folder and a millisecond timestamp; for example,
            // venue 3 and channel 7 give "<date>\Trace_LO3_ChannelID7_<timestamp>.txt".
            pTraceFileName = DateTime.Now.Date.ToString("dd-MMMM-yyyy") + @"\Trace_LO" + pVenueID + "_ChannelID" + pChannelID + "_" + tTrace.ToString("dd-MMMM-yyyy_H-mm-ss-fff") + ".txt";

            using (FileStream traceFile = new FileStream(SdlDB.TraceFileDirectory + pTraceFileName, FileMode.Create, FileAccess.Write))
            {
                using (StreamWriter sr = new StreamWriter(traceFile))
                {
                    sr.WriteLine("Trace Started DateTime : " + tTrace.ToString("dd-MMMM-yyyy H:mm:ss:fff"));
                    sr.WriteLine("URL : " + pUrl);
                }
            }
        }

        public static void AddText(String pString, String pTraceFileName)
        {
            List<String> tStringList = new List<String> { pString };
            AddTextList(tStringList, pTraceFileName);
        }

        public static void AddTextList(List<String> pString, String pTraceFileName)
        {
            // An empty list writes nothing, not even the separator or the timestamp.
            if (pString.Count <= 0)
                return;

            // Append creates a missing file but not its folder, so the name should come from
            // NewTrace.
            using (FileStream traceFile = new FileStream(SdlDB.TraceFileDirectory + pTraceFileName, FileMode.Append, FileAccess.Write))
            {
                StreamWriter sr = new StreamWriter(traceFile);
                addSpace(ref sr);
                sr.WriteLine("DateTime : " + DateTime.Now.ToString("dd-MMMM-yyyy H:mm:ss:fff"));
                sr.WriteLine("");
                foreach (String fRecord in pString)
                {
                    sr.WriteLine(fRecord);
                }

                // Closing the writer flushes its buffered lines into the stream.
                sr.Close();
                traceFile.Close();
            }
        }

        /// <summary>
        /// Writes a dashed separator framed by blank lines ahead of each appended block.
        /// </summary>
        private static void addSpace(ref StreamWriter sr)
        {
            sr.WriteLine("");
            sr.WriteLine("---------------------------------------------------------------");
            sr.WriteLine("");
        }
    }
}
