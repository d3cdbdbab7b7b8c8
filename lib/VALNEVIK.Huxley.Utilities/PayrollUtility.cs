using System;

namespace VALNEVIK.Huxley.Utilities
{
    /// <summary>
    /// Payroll figures that do not depend on the company file.
    /// </summary>
    public static class PayrollUtility
    {
        /// <summary>
        /// The pays in a year at a pay frequency (1 weekly, 2 fortnightly, 3 every 28 days, 4 monthly).
        /// </summary>
        public static int NumberOfPaysPerYear(int payFrequency)
        {
            switch (payFrequency)
            {
                case 1:
                    return 52;
                case 2:
                    return 26;
                case 3:
                    return 13;
                case 4:
                    return 12;
                default:
                    throw new ArgumentOutOfRangeException(nameof(payFrequency), payFrequency, "Unknown pay frequency");
            }
        }

        /// <summary>
        /// The superannuation guarantee rate, in percent, for the payroll year that ends on 30 June of the year.
        /// </summary>
        public static decimal GetAtoDefaultSuperannuationRateFromYear(int payrollYear)
        {
            if (payrollYear <= 2013)
            {
                return 9m;
            }
            if (payrollYear == 2014)
            {
                return 9.25m;
            }
            if (payrollYear <= 2021)
            {
                return 9.5m;
            }
            if (payrollYear >= 2026)
            {
                return 12m;
            }
            return 10m + (payrollYear - 2022) * 0.5m;
        }
    }
}
