using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;
using SurveyInfo = Everlytic.Everlytic.SurveyInfo;

namespace Vendor.Tests
{
    public class UploadTests
    {
        /// <summary>
        /// The rate total is 900 for the whole stay; the Torque tests check the per-night amount
        /// derived from it.
        /// </summary>
        private static SurveyInfo Guest(string pEmail, string pMobile, int pNights)
        {
            return new SurveyInfo
            {
                ContactID = 11, FirstName = "Anna", LastName = "Smit", Email = pEmail, Mobile = pMobile,
                Arrival = new DateTime(2026, 3, 10), Departure = new DateTime(2026, 3, 10).AddDays(pNights),
                RateTotal = 900m, ReservationID = 501
            };
        }

        [Fact]
        public void EverlyticCreatesTheImportListAndSubscribesValidContacts()
        {
            // The list query returns only a list named "Other", so the uploader must create its
            // import list; the POST to /lists then returns id 42.
            using (var api = new LocalHttp(call =>
                call.Method == "GET" ? "{\"collection\":[{\"data\":{\"name\":\"Other\",\"id\":3}}]}"
                : call.PathAndQuery.EndsWith("/lists") ? "{\"item\":{\"id\":42}}" : "{\"item\":{}}"))
            {
                api.Redirect("https://live.everlytic.net/");
                // The second guest has no "@" and no mobile, so only one contact is expected to be
                // posted.
                var guests = new List<SurveyInfo> { Guest("anna@mail.example", "082 123 4567", 2), Guest("no-at-sign", "", 2) };

                Assert.True(Everlytic.Everlytic.UploadEverlytic("user@venue.example", "key", guests));

                // Exactly three requests are made, so the invalid guest never reaches the contacts
                // call.
                Assert.Equal(new[] { "GET /api/2.0/lists", "POST /api/2.0/lists", "POST /api/2.0/contacts" },
                    api.Calls.Select(c => c.Method + " " + c.PathAndQuery));
                Assert.Equal("Lordalia Import", (string)JObject.Parse(api.Calls[1].Body)["name"]);
                JObject contact = JObject.Parse(api.Calls[2].Body);
                // The mobile was sent as "082 123 4567"; spaces are removed before posting.
                Assert.Equal("0821234567", (string)contact["mobile"]);
                Assert.Equal("subscribed", (string)contact["list_id"]["42"]);
            }
        }

        [Fact]
        public void ActiveCampaignSendsFieldsAndContactAndKeepsTheNewId()
        {
            // Each field creation receives the next id, starting at 100, so the first field
            // created gets 100.
            int fieldId = 100;
            using (var api = new LocalHttp(call =>
            {
                // The paged field query reports no existing fields, so the uploader creates every
                // field it needs.
                if (call.PathAndQuery.StartsWith("/api/3/fields?")) return "{\"fields\":[],\"meta\":{\"total\":0}}";
                if (call.PathAndQuery == "/api/3/fields") return "{\"id\":\"" + (fieldId++) + "\"}";
                // The contact search finds nobody, so a new contact is posted and gets id 77.
                if (call.Method == "GET") return "{\"contacts\":[]}";
                return "{\"contact\":{\"id\":\"77\"}}";
            }))
            {
                api.Redirect("https://acct.api-us1.com/");
                var guests = new List<SurveyInfo> { Guest("anna@mail.example", "0821234567", 0) };

                Assert.True(Everlytic.ActiveCampaign.UploadActiveCampaign(9, ref guests, "token-1", "acct"));

                // Every request, including the field calls, must carry the token in the Api-Token
                // header.
                Assert.All(api.Calls, c => Assert.Equal("token-1", c.Headers["Api-Token"]));
                var post = api.Calls.Last();
                Assert.Equal("POST /api/3/contacts", post.Method + " " + post.PathAndQuery);
                JArray fields = (JArray)JObject.Parse(post.Body)["contact"]["fieldValues"];
                Assert.Equal("11", (string)fields.First(f => (string)f["field"] == "100")["value"]);
                // The new id is written back through the ref list, and the save flag is set so a
                // caller can store it.
                Assert.Equal("77", guests[0].ActiveCampaignID);
                Assert.True(guests[0].SaveActiveCampaignID);
            }
        }

        [Fact]
        public void ActiveCampaignReadsTheFieldsOnceWhenTwoTitlesDifferOnlyInCase()
        {
            // "Language" and "LANGUAGE" differ only in case; the test expects one page of fields
            // to be read and field 5, the first of the two, to be used.
            var onService = new JArray(
                new JObject { ["id"] = "5", ["title"] = "Language" },
                new JObject { ["id"] = "6", ["title"] = "LANGUAGE" },
                new JObject { ["id"] = "7", ["title"] = "TITLE" });
            int fieldId = 100, pages = 0;
            using (var api = new LocalHttp(call =>
            {
                if (call.PathAndQuery.StartsWith("/api/3/fields?"))
                {
                    // the account's fields from the offset asked; past five pages the test ends the paging
                    if (++pages > 5) return "";
                    // The query ends with "offset=N"; the 7 skips the length of "offset=".
                    int offset = int.Parse(call.PathAndQuery.Substring(call.PathAndQuery.IndexOf("offset=") + 7));
                    return new JObject { ["fields"] = new JArray(onService.Skip(offset)), ["meta"] = new JObject { ["total"] = onService.Count } }.ToString();
                }
                if (call.PathAndQuery == "/api/3/fields") return "{\"id\":\"" + (fieldId++) + "\"}";
                if (call.Method == "GET") return "{\"contacts\":[]}";
                return "{\"contact\":{\"id\":\"78\"}}";
            }))
            {
                api.Redirect("https://acct.api-us1.com/");
                var guests = new List<SurveyInfo> { Guest("anna@mail.example", "0821234567", 2) };

                Assert.True(Everlytic.ActiveCampaign.UploadActiveCampaign(9, ref guests, "token-1", "acct"));

                // All three fields come back in the first page with a total of 3, so no second
                // page is requested.
                Assert.Equal(1, api.Calls.Count(c => c.PathAndQuery.StartsWith("/api/3/fields?")));
                JArray fields = (JArray)JObject.Parse(api.Calls.Last().Body)["contact"]["fieldValues"];
                Assert.Contains(fields, f => (string)f["field"] == "5");
                Assert.Contains(fields, f => (string)f["field"] == "7");
            }
        }

        [Fact]
        public void TorqueSendsAZeroNightStayWithItsTotal()
        {
            using (var api = new LocalHttp(call => "{}"))
            {
                api.Redirect("https://gofetch.online/");
                // A zero-night stay keeps its whole total of 900.00; three nights give 900 / 3 =
                // 300.00 per night.
                var guests = new List<SurveyInfo> { Guest("anna@mail.example", "0821234567", 0), Guest("ben@mail.example", "", 3) };

                Assert.True(Everlytic.Torque.UploadTorque(9464, guests));

                JArray data = (JArray)JObject.Parse(Assert.Single(api.Calls).Body)["data"];
                Assert.Equal("900.00", (string)data[0]["RATE_AMOUNT"]);
                Assert.Equal("300.00", (string)data[1]["RATE_AMOUNT"]);
            }
        }

        [Fact]
        public void TorqueCountsTheNightsOfAStayThatLeavesEarlierInTheDayThanItArrived()
        {
            using (var api = new LocalHttp(call => "{}"))
            {
                api.Redirect("https://gofetch.online/");
                SurveyInfo guest = Guest("anna@mail.example", "0821234567", 3);
                guest.Arrival = new DateTime(2026, 3, 10, 14, 0, 0);
                // From 14:00 to 10:00 three days later is only 2 days and 20 hours, yet NIGHTS
                // must be 3. Nights are therefore counted by date, giving 900 / 3 = 300.00.
                guest.Departure = new DateTime(2026, 3, 13, 10, 0, 0);

                Assert.True(Everlytic.Torque.UploadTorque(9464, new List<SurveyInfo> { guest }));

                JObject stay = (JObject)Assert.Single((JArray)JObject.Parse(Assert.Single(api.Calls).Body)["data"]);
                Assert.Equal(3, (int)stay["NIGHTS"]);
                Assert.Equal("300.00", (string)stay["RATE_AMOUNT"]);
            }
        }
    }
}
