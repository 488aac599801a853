using System;
using System.Linq;
using System.Windows.Forms;
using static BelraBex.Enums;

namespace WelroVex
{
    using JalvaVel;

    /// <summary>
    /// The front desk program: the client core (SdlDB: Lordalia.config and SemperSHD.config beside the exe, the channel
    /// to the server), the active venue and the session cache, then the main window with the login laid over it.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Start();
            Application.Run(new ShRESForm());
        }

        /// <summary>Everything the main window needs before it is made (also what a test calls before making one).</summary>
        public static void Start()
        {
            // Under Mono the server channel reads its replies through the calling thread's synchronization context: a
            // forms context on a window thread that waits for a reply would hold the reply, and the window, for good.
            WindowsFormsSynchronizationContext.AutoInstall = false;
            new SdlDB(ShAppTypes.RES);
            SdlDB.Active = true;
            SdlCache.ActiveVenueID = SdlDB.DBServer.GetActiveVenue().VenueID;
            new SdlCache(false);
            // the contact forms' country lists: SdlCache.Countries does not load itself, the host fills it
            SdlCache.Countries = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1("SELECT CountryID,Name,CountryCode FROM " + SdlCache.GetSharedTableName("SlCountries") + " ORDER BY Name")).Rows
                .Cast<System.Data.DataRow>().Select(R => new BelraBex.SdlCountry { ID = SdlDB.SQLGetId(R[0]), Name = SdlDB.SQLGetString(R[1]), Code = SdlDB.SQLGetId(R[2]) }).ToList();
            // and their cities (the address controls' lists), read through the server as the countries are
            var lCities = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1("SELECT CityID,Name,CountryID,ProvinceID FROM SdlCities ORDER BY Name")).Rows.Cast<System.Data.DataRow>()
                .Select(R => new BelraBex.SdlCity { ID = SdlDB.SQLGetId(R[0]), Name = SdlDB.SQLGetString(R[1]), CountryID = SdlDB.SQLGetId(R[2]), ProvinceID = SdlDB.SQLGetId(R[3]) }).ToList();
            foreach (BelraBex.SdlCountry lCountry in SdlCache.Countries)
            {
                lCountry.cities = lCities.Where(C => C.CountryID == lCountry.ID).ToList();
            }
            // the forms' input checks go through the one FennolioValidate the first instance makes
            new SharedUtils.FennolioValidate();
        }
    }
}
