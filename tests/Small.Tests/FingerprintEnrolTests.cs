/*
 * Runs one fingerprint enrolment through Scan with no known users and catches the two images and
 * the template that Scan hands to its static callerOnReturn1 callback, then checks that each came
 * back holding data.
 */
using System.Collections.Generic;
using System.Linq;
using BelraBex;
using JalvaVel;
using SDKSampleCSharp;
using Xunit;

namespace Small.Tests
{
    public class FingerprintEnrolTests
    {
        [Fact]
        public void Three_captures_of_a_new_finger_enrol_into_a_template()
        {
            SdlCache.Users = new List<SdlUser>();   // no user has this finger yet
            byte[] lImage1 = null, lImage2 = null, lTemplate = null;
            Scan.OnReturn1 lOnReturn = (img1, img2, feature) => { lImage1 = img1; lImage2 = img2; lTemplate = feature; };
            Scan.callerOnReturn1 += lOnReturn;
            try
            {
                new Scan().Start();
            }
            finally
            {
                // The callback list is static, so the handler is removed and the user cache reset
                // even when Start throws.
                Scan.callerOnReturn1 -= lOnReturn;
                SdlCache.Users = null;
            }

            Assert.NotNull(lTemplate);
            // A template of zero bytes only would still pass NotNull, so at least one byte must be
            // nonzero.
            Assert.Contains(lTemplate, b => b != 0);
            Assert.NotNull(lImage1);
            Assert.NotNull(lImage2);
            Assert.False(lImage1.SequenceEqual(new byte[lImage1.Length]));
        }
    }
}
