/*
 * Checks ScripStore, which turns scheme details into watch rows keyed by exchange and token and
 * reuses a row when the same scheme arrives again, and EntityStore's static map of client details
 * by account.
 */
using MutualFundPlugin;
using OmsProtos;
using Xunit;

namespace MutualFundPlugin.Tests
{
    public class StoreTests
    {
        /// <summary>
        /// Scheme details with the NAV and minimum lot in hundredths, as the server sends them, for
        /// the scheme BSTAR 101; only the NAV varies between tests.
        /// </summary>
        private static Scripdetails Details(long nav)
        {
            return new Scripdetails() { ExchSeg = "BSTAR", Token = "101", TradingSymbol = "ALPHA-G", CompanyName = "Alpha Bluechip", Nav = nav, MinLotSize = 500000, PreciPoints = 2, Multiplier = 1, PriceMultiplier = 1, QtyPrecision = 3 };
        }

        [Fact]
        public void SchemeDetailsBecomeARowInRupees()
        {
            ScripStore store = new ScripStore();
            MFWatchItem item = store.AddScripDetailsToWatch(Details(12550));
            Assert.Equal(125.5, item.NAV);
            Assert.Equal(5000, item.MinLotSize);
            Assert.Equal(3, item.QtyPrecision);
            Assert.Equal("101", item.scripinfo.Token);
            // Rows are looked up by "exchange|token", and a key that was never added gives null.
            Assert.Same(item, store.GetScripInfo("BSTAR|101"));
            Assert.Null(store.GetScripInfo("BSTAR|999"));
        }

        [Fact]
        public void NewDetailsOfAHeldSchemeUpdateItsRow()
        {
            ScripStore store = new ScripStore();
            MFWatchItem first = store.AddScripDetailsToWatch(Details(12550));
            MFWatchItem second = store.AddScripDetailsToWatch(Details(13000));
            // A second add of the same exchange and token returns the row already held and writes
            // the new NAV into it, so 13000 shows as 130 on that same row.
            Assert.Same(first, second);
            Assert.Equal(130, first.NAV);
        }

        [Fact]
        public void NewerClientDetailsReplaceTheHeldOnes()
        {
            EntityStore store = new EntityStore();
            store.AddtoClientDetailsMap(new ClientDetails() { AcctId = "T1", DpAcctNums = { "IN300" } });
            store.AddtoClientDetailsMap(new ClientDetails() { AcctId = "T1", DpAcctNums = { "1208" } });
            // ClientDetailsMap is static and keyed by account id, so the later add for T1 replaces
            // the earlier entry rather than merging its DP account numbers.
            Assert.Equal("1208", EntityStore.ClientDetailsMap["T1"].DpAcctNums[0]);
        }
    }
}
