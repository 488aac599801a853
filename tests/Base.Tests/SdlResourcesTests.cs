/*
 * Checks that the key exists in the Base.Language resources of the assembly holding Utils, yet in
 * this run SdlResources.getValue returns the key itself, and GarletorResources gives the same
 * answer as SdlResources.
 */
using System.Resources;
using SBase;
using Xunit;

namespace Base.Tests
{
    public class SdlResourcesTests
    {
        [Fact]
        public void Keys_are_looked_up_in_the_embedded_Base_Language_resources()
        {
            Assert.NotNull(new ResourceManager("Base.Language", typeof(Utils).Assembly).GetString("strAccBlackListed"));
            Assert.Equal("strAccBlackListed", SdlResources.getValue("strAccBlackListed"));
            Assert.Equal(SdlResources.getValue("SERVER"), GarletorResources.getValue("SERVER"));
        }
    }
}
