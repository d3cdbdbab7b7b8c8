using System;

namespace VALNEVIK.Huxley.Utilities
{
    /// <summary>
    /// Money rounding: halves go away from zero, and local currency keeps two decimal places.
    /// </summary>
    public static class RoundingUtility
    {
        private const int LocalCurrencyDecimalPlaces = 2;

        public static decimal Round(this decimal amount, int decimalPlaces)
        {
            return Math.Round(amount, decimalPlaces, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Drops the digits beyond the given decimal places (towards zero): 12.79 to 0 places gives 12.
        /// </summary>
        public static decimal Truncate(decimal amount, int decimalPlaces)
        {
            var factor = 1m;
            for (var i = 0; i < decimalPlaces; i++)
            {
                factor *= 10m;
            }
            return Math.Truncate(amount * factor) / factor;
        }

        /// <summary>
        /// The whole part of an amount, its fraction dropped toward zero (-350.75 gives -350).
        /// </summary>
        public static decimal FloorToZero(decimal amount)
        {
            return Math.Truncate(amount);
        }

        /// <summary>
        /// The amount in whole units, its fraction dropped toward zero.
        /// </summary>
        public static decimal Truncate(decimal amount)
        {
            return Math.Truncate(amount);
        }

        public static decimal Abs(decimal amount)
        {
            return Math.Abs(amount);
        }

        public static decimal RoundLocalCurrency(this decimal amount)
        {
            return Round(amount, LocalCurrencyDecimalPlaces);
        }

        /// <summary>
        /// A unit price rounded to the places that unit prices keep (four).
        /// </summary>
        public static decimal RoundUnitAmount(decimal amount)
        {
            return Math.Round(amount, 4, MidpointRounding.AwayFromZero);
        }
    }
}
