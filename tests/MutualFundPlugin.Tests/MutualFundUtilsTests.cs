/*
 * Checks that the units bought for an amount are the amount divided by the NAV, cut down to the
 * given number of decimals, with zero units when the NAV is zero.
 */
using MutualFundPlugin;
using Xunit;

namespace MutualFundPlugin.Tests
{
    public class MutualFundUtilsTests
    {
        [Theory]
        [InlineData(5000, 125.5, 3, 39.84)]
        [InlineData(1.15, 1, 2, 1.15)]
        [InlineData(5000, 0, 3, 0)]
        public void PurchaseQuantityIsTheAmountOverTheNavRoundedDownToThePrecision(double amount, double nav, double precision, double expected)
        {
            // The method takes nav, precision, amount, not the data's order. For example, 5000 /
            // 125.5 = 39.8406..., which gives 39.84 when cut down, where rounding would give
            // 39.841. Also, 1.15 times 100 is just under 115 in double arithmetic, yet 1.15 must
            // stay 1.15.
            Assert.Equal(expected, MutualFundUtils.GetPurchaseQtyToFill(nav, precision, amount));
        }
    }
}
