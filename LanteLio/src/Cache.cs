using System;
using System.IO;

namespace LanteLio
{
    public class Cache
    {
        public Cache()
        {
            //leave these to cache these tables (its a static class)
            var v1 = new ContactMethods();
            var v2 = new TicketPriorities();
            var v3 = new TicketStatuses();
            var v4 = new VenueStatuses();
            var v5 = new ProspectStatuses();
            var v6 = new ContactTypes();
            var v7 = new Users();
            var v8 = new SupportAreas();
            var v9 = new SdlCountries();
            var v10 = new PaymentMethods();
            var v11 = new Partners();
            var v12 = new Products();
        }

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
