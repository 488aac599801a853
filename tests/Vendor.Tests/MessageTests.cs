using System.Collections.Generic;
using LANREVO;
using Xunit;

namespace Vendor.Tests
{
    public class MessageTests
    {
        [Fact]
        public void SmsIsBuiltForEveryRecipientAndSent()
        {
            using (var gateway = new LocalHttp(call => LocalHttp.Soap(
                "<SendSMSResponse xmlns=\"http://nux.co.za/webservices/\"><SendSMSResult><ResultList><SMSMessageResult><OK>true</OK></SMSMessageResult></ResultList></SendSMSResult></SendSMSResponse>")))
            {
                gateway.Redirect("http://sms-gateway.example/");
                var recipients = new List<SdlSMS.Recipient>
                {
                    new SdlSMS.Recipient { Name = "Anna", Number = "0821234567" },
                    new SdlSMS.Recipient { Name = "Ben", Number = "0831234567" }
                };

                // The message is padded with spaces; the Data element checked below shows them
                // trimmed.
                Assert.True(SdlSMS.SendSMS(recipients, "Seaview Lodge", "  Your booking S-123 is confirmed.  "));

                // Assert.Single shows both recipients go in one request, each as its own Mobile
                // element.
                string body = Assert.Single(gateway.Calls).Body;
                Assert.Contains("<Data>Your booking S-123 is confirmed.</Data>", body);
                Assert.Contains("<SenderName>Seaview Lodge</SenderName>", body);
                Assert.Contains("<Type>sms</Type>", body);
                Assert.Contains("<Mobile>0821234567</Mobile>", body);
                Assert.Contains("<Mobile>0831234567</Mobile>", body);
            }
        }

        [Fact]
        public void HtmlEmailSkipsBlankAddressesAndNeedsARecipient()
        {
            using (var relay = new LocalHttp(call => LocalHttp.Soap(
                "<SendEmailResponse xmlns=\"http://services.lordalia.co.za/crs/\"><SendEmailResult><Success>true</Success></SendEmailResult></SendEmailResponse>")))
            {
                // The email client takes its endpoint from this Url, so no prefix redirect is
                // needed.
                SdlDB.PMS2EMAIL.Url = relay.Url + "/crs/PMS2EMAIL.asmx";

                // When every address is empty or null, the call fails before any request is sent,
                // as the next assert shows.
                Assert.False(SdlDB.SendHTMLEmail("<p>Hi</p>", "Arrivals", new[] { "", null }, null, null));
                Assert.Empty(relay.Calls);

                Assert.True(SdlDB.SendHTMLEmail("<p>Hi</p>", "Arrivals", new[] { "", "desk@venue.example" }, new[] { "mgr@venue.example" }, null));

                string body = Assert.Single(relay.Calls).Body;
                Assert.Contains("<Subject>Arrivals</Subject>", body);
                Assert.Contains("<IsBodyHtml>true</IsBodyHtml>", body);
                Assert.Contains("desk@venue.example", body);
                Assert.Contains("mgr@venue.example", body);
                // The blank address is skipped, so only the "to" address and the copied address
                // give EmailAddress elements: two in all.
                Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(body, "<EmailAddress>").Count);
                Assert.Contains("<UserID>1234</UserID>", body);
            }
        }
    }
}
