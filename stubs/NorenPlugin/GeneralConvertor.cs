// Stand-in for the trading terminal's OmsOeControls.GeneralConvertor: paisa/rupee conversion and
// lenient number parsing.
using System;
using NorenPlugin;

namespace OmsOeControls
{
    public static class GeneralConvertor
    {
        /// <summary>value * priceMultiplier / (10^preciPoints * multiplier); a multiplier of 0 or less counts as 1.</summary>
        public static double ConvertPaisaToRupees(long value, int preciPoints, int multiplier, int priceMultiplier)
        {
            return value * (double)Multiplier(priceMultiplier) / (Math.Pow(10, preciPoints) * Multiplier(multiplier));
        }

        /// <summary>The inverse of ConvertPaisaToRupees with the scrip's factors, rounded to the nearest paisa.</summary>
        public static long ConvertRupeesToPaisa(double rupees, ScripData scrip)
        {
            double paisa = rupees * Math.Pow(10, scrip.PreciPoints) * Multiplier(scrip.Multiplier) / Multiplier(scrip.PriceMultiplier);
            return (long)Math.Round(paisa, MidpointRounding.AwayFromZero);
        }

        /// <summary>The number in the text, or 0 for null or text that is no number.</summary>
        public static int GetIntValue(string value)
        {
            int result;
            return int.TryParse(value, out result) ? result : 0;
        }

        /// <summary>The number in the text, or 0 for null or text that is no number.</summary>
        public static ulong GetULongValue(string value)
        {
            ulong result;
            return ulong.TryParse(value, out result) ? result : 0;
        }

        private static int Multiplier(int value)
        {
            return value <= 0 ? 1 : value;
        }
    }
}
