/*
 * Points two client components at an in-process LoopbackHttp listener that serves canned replies
 * by request path, then checks how each reads them: the web version checker compares a served
 * version line with the running version, and the payment interface posts a refund and returns the
 * device's reference.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ShSrv2Web;
using Xunit;

namespace Small.Tests
{
    public class WebVersionTests
    {
        [Fact]
        public void The_version_line_on_the_web_is_compared_with_the_running_version()
        {
            using (LoopbackHttp lWeb = new LoopbackHttp())
            {
                lWeb.Answer = pPath => pPath.EndsWith("SlVersion6.asp") ? "6;2;0;upgrade620.exe;7" : "";
                cWebVersion.UpdatesUrl = lWeb.BaseUrl;
                List<string> lMessages = new List<string>();
                cWebVersion lChecker = new cWebVersion();
                lChecker.evTextMessages += lMessages.Add;
                lChecker.evCheckMayDownload += () => false;
                Version lServed;

                // The running version equals the served one, so no upgrade is reported.
                lChecker.activate(new Version(6, 2, 0, 7), cWebVersion.eWebCheckUpgrades.Never);
                Assert.True(lChecker.checkForUpgrades(out lServed));
                Assert.Equal(new Version(6, 2, 0, 7), lServed);
                Assert.Contains("No software upgrades needed.", lMessages);

                lChecker.activate(new Version(6, 1, 9, 7), cWebVersion.eWebCheckUpgrades.Never);
                Assert.False(lChecker.checkForUpgrades(out lServed));
                Assert.Contains("Upgrade file available...", lMessages);
                Assert.Equal("upgrade620.exe", lChecker.getUpgradeFilename());
            }
        }
    }

    public class PayBayInterfaceTests
    {
        [Fact]
        public void A_refund_is_posted_to_the_payment_devices_refund_call()
        {
            using (LoopbackHttp lDevice = new LoopbackHttp())
            {
                lDevice.Answer = pPath => pPath == "/api/refund" ? "{\"rspCode\":0,\"amount\":1250,\"tranKey\":\"R1\"}" : "";
                // The base URL is a private static field, set by reflection so that the refund
                // call lands on /api/refund.
                typeof(JalvaVel.PayBayInterface).GetField("mBaseUrl", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, lDevice.BaseUrl + "api/");
                decimal lAmount = 12.50m;
                string lReference;

                // The canned reply's tranKey becomes the out reference.
                Assert.True(JalvaVel.PayBayInterface.StartTransaction(1, BelraBex.Enums.PayBayTransactionType.Refund, ref lAmount, out lReference));
                Assert.Equal("R1", lReference);
            }
        }
    }
}
