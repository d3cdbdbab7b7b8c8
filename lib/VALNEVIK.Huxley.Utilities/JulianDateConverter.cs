using System;

namespace VALNEVIK.Huxley.Utilities
{
    /// <summary>
    /// Dates as Julian day numbers (days since 1 January 4713 BC, noon).
    /// </summary>
    public static class JulianDateConverter
    {
        private const int JulianDayOfDayZero = 1721426;

        public static int ToJulian(DateTime date)
        {
            return JulianDayOfDayZero + (int)(date.Date - DateTime.MinValue).TotalDays;
        }
    }
}
