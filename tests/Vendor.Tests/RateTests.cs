/*
 * Unit tests of SdhRate and RateRule on in-memory values with no database. They cover a package
 * amount taken off a night's room rate, closed-date and minimum-stay rules, trimming of
 * overlapping closed rules, and a per-unit rate spread over a month end.
 */
using System;
using System.Collections.Generic;
using LANREVO;
using Xunit;

namespace Vendor.Tests
{
    public class RateTests
    {
        /// <summary>
        /// Fills 31 slots, one per possible day of a month, so any day index returns pValue.
        /// </summary>
        private static decimal[] Days(decimal pValue)
        {
            var days = new decimal[31];
            for (int i = 0; i < days.Length; i++) days[i] = pValue;
            return days;
        }

        [Fact]
        public void PackageRateComesOffTheRoomAmountPerAdult()
        {
            var package = new SdhRate.RateValues
            {
                mMonth = 3, mYear = 2026, mProductID = -1,
                mRateType = (int)SdlDB.RateTypeConsts.Sliding,
                mSingle = Days(200), mSharing = Days(150)
            };
            var res = new SdlReservation { RateNameID = 7, Adults = 2 };
            res.DateArrival = new DateTime(2026, 3, 10);
            // The night of 11 March falls in the package's March 2026 values, so its sharing
            // amount of 150 applies.
            var rate = new rateInfo { EffectiveDate = new DateTime(2026, 3, 11), AmountAfterTax = 1000 };

            SdhRate.getExtraProductAmounts(new[] { package }, ref res, ref rate);

            // Two adults on the sharing column: 2 x 150 comes off the night's room amount.
            Assert.Equal(700m, rate.AmountAfterTax);

            // Starting from 200, taking off 2 × 150 would give -100, but the result stops at 0.
            rate.AmountAfterTax = 200;
            SdhRate.getExtraProductAmounts(new[] { package }, ref res, ref rate);
            Assert.Equal(0m, rate.AmountAfterTax);
        }

        [Fact]
        public void RateRulesRefuseClosedDatesAndShortStays()
        {
            var closed = new RateRule.Rule
            {
                RuleType = (int)SdlDB.RateRuleType.Closed, RuleValue = (int)RateRule.ClosedRule.closed,
                FromDate = new DateTime(2026, 4, 10), ToDate = new DateTime(2026, 4, 12)
            };
            // A stay from 8 to 10 April reaches the closed range of 10–12 April and is refused;
            // 13–15 April lies outside it and passes.
            Assert.Equal("Room is Closed for selected dates.",
                RateRule.PassesRateRule(closed, 1, 1, new DateTime(2026, 4, 8), new DateTime(2026, 4, 10)));
            Assert.Equal("", RateRule.PassesRateRule(closed, 1, 1, new DateTime(2026, 4, 13), new DateTime(2026, 4, 15)));

            var minStay = new RateRule.Rule
            {
                RuleType = (int)SdlDB.RateRuleType.MinimumStay, RuleValue = 3,
                FromDate = new DateTime(2026, 4, 1), ToDate = new DateTime(2026, 4, 30)
            };
            // Two nights from 5 to 7 April are fewer than the minimum of 3, so a message comes
            // back; 5 to 8 April is three nights and passes.
            Assert.NotEqual("", RateRule.PassesRateRule(minStay, 1, 1, new DateTime(2026, 4, 5), new DateTime(2026, 4, 7)));
            Assert.Equal("", RateRule.PassesRateRule(minStay, 1, 1, new DateTime(2026, 4, 5), new DateTime(2026, 4, 8)));
        }

        [Fact]
        public void NewerClosedRuleTrimsTheOlderOne()
        {
            var older = new RateRule.Rule
            {
                RateRuleID = 1, VenueID = 5, ChannelID = 9, ProductTypeID = 3, RuleValue = 1,
                RuleType = (int)SdlDB.RateRuleType.Closed,
                FromDate = new DateTime(2026, 5, 1), ToDate = new DateTime(2026, 5, 10), DateCreated = new DateTime(2026, 1, 1)
            };
            var newer = older;
            newer.RateRuleID = 2; newer.RuleValue = 0;
            newer.FromDate = new DateTime(2026, 5, 5); newer.ToDate = new DateTime(2026, 5, 15); newer.DateCreated = new DateTime(2026, 2, 1);
            var rules = new List<RateRule.Rule> { older, newer };

            // The older rule runs 1–10 May and the newer one, created later, runs 5–15 May. The
            // overlap goes to the newer rule, so the older one now ends on 4 May and the newer one
            // starts on 5 May.
            RateRule.bundleClosedRateRules(rules, new DateTime(2026, 5, 1), new DateTime(2026, 5, 31), 3);

            Assert.Equal(new DateTime(2026, 5, 4), rules[0].ToDate);
            Assert.Equal(new DateTime(2026, 5, 5), rules[1].FromDate);
        }

        [Fact]
        public void RateAcrossMonthEndFillsBothMonths()
        {
            SdhRate.RateValues[] values = null;
            var update = new SdhRate.BundleMessage
            {
                ProductTypeID = 3, VenueID = 5, RateNameID = 7, RateType = (int)SdlDB.RateTypeConsts.perUnit, Unit = 500,
                StartDate = new DateTime(2026, 1, 30), EndDate = new DateTime(2026, 2, 2)
            };

            // values goes in as null; AddRate builds the array through the ref parameter.
            SdhRate.AddRate(ref values, update);

            Assert.Equal(2, values.Length);
            // Indexes 28–30 are 29–31 January: the 29th stays 0 and the 30th and 31st get 500. In
            // February, indexes 0–2 are the 1st to 3rd, so the end date of 2 February is included.
            Assert.Equal(new decimal[] { 0, 500, 500 }, new[] { values[0].mUnit[28], values[0].mUnit[29], values[0].mUnit[30] });
            Assert.Equal(2, values[1].mMonth);
            Assert.Equal(new decimal[] { 500, 500, 0 }, new[] { values[1].mUnit[0], values[1].mUnit[1], values[1].mUnit[2] });
        }
    }
}
