/*
 * Checks MarketWatchStore's static list of predefined market-watch groups: a group name added
 * twice with different Values is listed once, and a group with an empty name is never listed.
 */
using MutualFundPlugin;
using OmsProtos;
using Xunit;

namespace MutualFundPlugin.Tests
{
    public class MarketWatchStoreTests
    {
        [Fact]
        public void APredefinedGroupIsListedOnceAndANamelessOneNotAtAll()
        {
            MarketWatchStore.AddToPreDefinedGrp(new ConfigData() { Group = "MFMktWatch", Name = "Test Group", Value = "BSTAR-101" });
            MarketWatchStore.AddToPreDefinedGrp(new ConfigData() { Group = "MFMktWatch", Name = "Test Group", Value = "BSTAR-101|BSTAR-102" });
            MarketWatchStore.AddToPreDefinedGrp(new ConfigData() { Group = "MFMktWatch", Name = "" });
            // Assert.Single with a value passes only when exactly one entry equals "Test Group",
            // so the second add must not append a duplicate; other names in the shared static list
            // do not affect it.
            Assert.Single(MarketWatchStore.PreDefinedGroups, "Test Group");
            Assert.DoesNotContain("", MarketWatchStore.PreDefinedGroups);
        }
    }
}
