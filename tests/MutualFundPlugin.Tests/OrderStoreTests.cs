/*
 * Checks how OrderStore turns a server order update into an order book row, and the one-letter
 * depository codes that the modify path reads back from such a row.
 */
using MutualFundPlugin;
using OmsProtos;
using Xunit;

namespace MutualFundPlugin.Tests
{
    public class OrderStoreTests
    {
        [Fact]
        public void AServerOrderBecomesABookRowThatModifyCanRead()
        {
            SafBroadcastParams order = new SafBroadcastParams() { NorenOrdNum = 24100000001, AcctId = "AC1002", ExchSeg = "BSTAR", Token = "101", PurchseType = "FRESH", Status = "New", PriceToFill = 500000, QtyToFill = 95.529, DpTrans = "NSDL", KycStatus = true };
            MFOrderBookItem row = OrderStore.ToOrderBookItem(order);
            Assert.Equal("24100000001", row.OrderNum);
            // PriceToFill arrives in hundredths, so 500000 becomes a Price of 5000, while
            // QtyToFill is copied as is; "NSDL" becomes "N" and a true KycStatus becomes "Y".
            Assert.Equal(5000, row.Price);
            Assert.Equal(95.529, row.Qty);
            Assert.Equal("N", row.DpTrans);
            Assert.Equal("New", row.UIStatus);
            Assert.Equal("Y", row.kycstatus);
        }

        [Theory]
        [InlineData("CDSL", "C")]
        [InlineData("PHYSICAL", "P")]
        [InlineData("X", "X")]
        public void EachDpModeHasTheLetterThatModifyReads(string dpTrans, string code)
        {
            // Known modes map to their letter, such as CDSL to C and PHYSICAL to P, and an unknown
            // mode such as "X" comes back unchanged.
            Assert.Equal(code, OrderStore.GetDpTransCode(dpTrans));
        }
    }
}
