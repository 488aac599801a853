/*
 * Reads currency records from a JSON file and picks the one that belongs to a country looked up by
 * ID. GetCurrency loads the whole list through GetCurrencies on every call and resolves the
 * country name through SdlCountries.CountryGet. It first tries an exact, case-sensitive match on
 * Country, then falls back to a containment search. Any exception raised while loading or matching
 * is swallowed, and null is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.IO;
using Newtonsoft.Json;

namespace LANREVO
{
    /// <summary>
    /// One currency entry as stored in Currencies.json; each JsonProperty name is the same as its
    /// property name.
    /// </summary>
    public class ChannelCurrency
    {
        [JsonProperty(PropertyName = "Name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "Country")]
        public string Country { get; set; }

        [JsonProperty(PropertyName = "Code")]
        public string Code { get; set; }

        [JsonProperty(PropertyName = "Number")]
        public string Number { get; set; }

        public ChannelCurrency()
        {
        }

        /// <summary>
        /// Opens Currencies.json in the application's base directory and deserializes the whole
        /// file as a list. File and parse errors are not caught here and reach the caller;
        /// GetCurrency turns them into null.
        /// </summary>
        public static List<ChannelCurrency> GetCurrencies()
        {
            List<ChannelCurrency> jsonChannelCurrency;

            using (StreamReader r = System.IO.File.OpenText(AppDomain.CurrentDomain.BaseDirectory + "\\Currencies.json"))
            {
                var serializer = new JsonSerializer();    // create an instance of JsonSerializer
                // deserialize stream to serializer
                jsonChannelCurrency = serializer.Deserialize(r, typeof(List<ChannelCurrency>)) as List<ChannelCurrency>;
            }

            return jsonChannelCurrency;
        }

        /// <summary>
        /// Returns null when nothing matches, and also when any step throws, including a null
        /// country or a null list.
        /// </summary>
        public static ChannelCurrency GetCurrency(int CountryID)
        {
            try
            {
                List<ChannelCurrency> jsonChannelCurrency = GetCurrencies();

                SdlCountry countryGet = SdlCountries.CountryGet(CountryID);

                // Exact, case-sensitive comparison; the loop below runs only if this finds
                // nothing.
                ChannelCurrency theCurrency = jsonChannelCurrency.FirstOrDefault(c => c.Country == countryGet.Name);

                // This if has no braces, so the foreach is the single statement it controls.
                if (theCurrency == null)
                foreach(ChannelCurrency channelCurrency in jsonChannelCurrency)
                {
                    // Without an exact match, the first entry whose Country contains the country
                    // name, ignoring case, wins. List order therefore decides which entry is picked
                    // when a name is a substring of several entries.
                    if (channelCurrency.Country == countryGet.Name || channelCurrency.Country.Contains(countryGet.Name) || channelCurrency.Country.IndexOf(countryGet.Name, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        theCurrency = channelCurrency;
                        break;
                    }
                }

                return theCurrency;
            } 
            catch(Exception)
            {
                return null;
            }
        }
    }
}
