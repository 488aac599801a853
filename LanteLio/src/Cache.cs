/*
 * Warms the application's lookup caches by constructing each lookup type once, and keeps a single
 * global message in a fixed text file. UpdateGlobalMessage stores line breaks as <br/> markers so
 * the message fits on one line, and GetGlobalMessage turns them back into newlines.
 */
using System;
using System.IO;

namespace LanteLio
{
    public class Cache
    {
        public Cache()
        {
            //leave these to cache these tables (its a static class)
            new ContactMethods();
            new TicketPriorities();
            new TicketStatuses();
            new VenueStatuses();
            new ProspectStatuses();
            new ContactTypes();
            new Users();
            new SupportAreas();
            new SdlCountries();
            new PaymentMethods();
            new Partners();
            new Products();
        }

        /// <summary>
        /// Overwrites the file with the message. Any exception, including one from a null message,
        /// makes it return false. Example: "a\r\nb" is stored as "a&lt;br/&gt;b".
        /// </summary>
        public static Boolean UpdateGlobalMessage(string pMessage)
        {
            try
            {
                const string FILENAME = @"E:\LordaliaServices\GlobalMessage.txt";
                pMessage = pMessage.Replace("\n", "<br/>");
                pMessage = pMessage.Replace("\r", "");

                var someFile = new FileStream(FILENAME, FileMode.Create, FileAccess.Write);
                var someWriter = new StreamWriter(someFile);
                someWriter.WriteLine(pMessage);
                someWriter.Close();
                someFile.Close();
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns an empty string when the file does not exist; read errors are not caught. Each
        /// line read gets a trailing newline, so reading "a&lt;br/&gt;b" returns "a\nb\n".
        /// </summary>
        public static string GetGlobalMessage()
        {
            var vResult = "";

            const string FILENAME = @"E:\LordaliaServices\GlobalMessage.txt";

            FileStream someFile;
            StreamReader someReader;

            if (!File.Exists(FILENAME))
            {
                return "";
            }

            someFile = new FileStream(FILENAME, FileMode.Open, FileAccess.Read);
            someReader = new StreamReader(someFile);
            while (someReader.Peek() > 0)
            {
                vResult += someReader.ReadLine() + "\n";
            }
            someReader.Close();
            someFile.Close();

            vResult = vResult.Replace("<br/>", "\n");

            return vResult;
        }
    }
}
