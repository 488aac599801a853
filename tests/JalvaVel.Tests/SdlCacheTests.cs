/*
 * Tests SdlCache's booking time slots and its product lookups without a server. Each test puts its
 * products and categories straight into the cache's static lists. xUnit makes a new instance for
 * every test, so the constructor gives ActiveVenue a fresh blank object each time. The "SdlDB"
 * collection keeps these tests from running in parallel with other classes that share this static
 * state.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using JalvaVel;
using BelraBex;
using Xunit;

namespace JalvaVel.Tests
{
    [Collection("SdlDB")]
    public class SdlCacheTests
    {
        public SdlCacheTests()
        {
            // The venue SdlCache.ResetVenue takes from the server; new server objects (SdhProduct) read it.
            BelraBex.SdlCache.ActiveVenue = (SdlVenueInfo)FormatterServices.GetUninitializedObject(typeof(SdlVenueInfo));
        }

        [Fact]
        public void BookingIntervalsRunFromTheProductsStartToItsEnd()
        {
            // Slots are cut every BookingIntervalID minutes. From 08:00 to 10:00 at 30 minutes
            // this gives four starts, 08:00 to 09:30, and each end falls one interval after its
            // start.
            SdhProduct lRoom = new SdhProduct { StartTime = "08:00", EndTime = "10:00", BookingIntervalID = 30 };

            Dictionary<string, List<string>> lTimes = SdlCache.LoadConfBookingIntervals(lRoom);

            Assert.Equal(new[] { "08:00", "08:30", "09:00", "09:30" }, lTimes["StartTimes"]);
            Assert.Equal(new[] { "08:30", "09:00", "09:30", "10:00" }, lTimes["EndTimes"]);
        }

        [Fact]
        public void AMidnightEndRunsToTheEndOfTheDay()
        {
            // An end of 00:00 counts as the end of the same day, so the last slot ends at 23:59,
            // not 00:00.
            SdhProduct lRoom = new SdhProduct { StartTime = "22:00", EndTime = "00:00", BookingIntervalID = 60 };

            Dictionary<string, List<string>> lTimes = SdlCache.LoadConfBookingIntervals(lRoom);

            Assert.Equal(new[] { "22:00", "23:00" }, lTimes["StartTimes"]);
            Assert.Equal(new[] { "23:00", "23:59" }, lTimes["EndTimes"]);
        }

        [Fact]
        public void ProductLookupsReadTheCachedProductsAndCategories()
        {
            // The lookups go from a product's ProductTypeID to its category. Product 10 points to
            // type 2, which is accommodation; product 20 points to type 3, which is not.
            SdlCache.ProductTypes = new List<SdhProductType>
            {
                new SdhProductType { ProductTypeID = 2, Name = "Double", ProductTypeType = Enums.ProductTypeTypes.IsAccommodation },
                new SdhProductType { ProductTypeID = 3, Name = "Drinks", ProductTypeType = Enums.ProductTypeTypes.NonAccommodation }
            };
            SdlCache.Products = new List<SdhProduct>
            {
                new SdhProduct { ProductID = 10, Name = "Room 10", ProductTypeID = 2 },
                new SdhProduct { ProductID = 20, Name = "Cola", ProductTypeID = 3 }
            };

            Assert.True(SdlCache.IsAccommodation(10));
            Assert.False(SdlCache.IsAccommodation(20));
            Assert.True(SdlCache.IsNonAccommodation(20));
            Assert.Equal("Double", SdlCache.GetProductTypeNameFromProductID(10));
            // An unknown ID such as -1 gives an empty name rather than an exception.
            Assert.Equal("", SdlCache.GetProductName(-1));
        }
    }
}
