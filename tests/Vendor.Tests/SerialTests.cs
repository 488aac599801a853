/*
 * Checks SdlSerial.GetSerial: the serial is Base64 of UTF-8 text, only product codes that name a
 * module appear, and a client with ID -1 gets an empty serial.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LanteLio;
using Xunit;

namespace Vendor.Tests
{
    public class SerialTests
    {
        [Fact]
        public void SerialCarriesOnlyTheBoughtModulesAndTheDemoExpiry()
        {
            var client = new Client { ClientID = 15, Name = "Seaview", VenueStatusID = 1, DEMO = true, DemoExpireDate = new DateTime(2020, 2, 29) };
            var products = new List<IncomeSplit>
            {
                new IncomeSplit { ClientID = 15, ProductCode = "SMS", AllowedCount = 2 },
                new IncomeSplit { ClientID = 15, ProductCode = "NOT-A-MODULE", AllowedCount = 5 }
            };

            string serial = Encoding.UTF8.GetString(Convert.FromBase64String(SdlSerial.GetSerial(client, products)));

            // The fields are separated by "|". The demo expiry appears as day/month/year, and the
            // module entry is the module's number, a dash, then its allowed count; "NOT-A-MODULE"
            // is left out.
            Assert.Equal("evaS|1|1|0|29/02/2020|" + (int)SdlSerial.ShAppTypes.SMS + "-2", serial);
            Assert.Equal("", SdlSerial.GetSerial(new Client { ClientID = -1, Name = "Seaview" }, products));
        }
    }
}
