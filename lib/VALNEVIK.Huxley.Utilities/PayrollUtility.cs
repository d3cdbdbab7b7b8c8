using System;

namespace VALNEVIK.Huxley.Utilities
{
    /// <summary>
    /// Payroll figures that do not depend on the company file.
    /// </summary>
    public static class PayrollUtility
    {
        /// <summary>
        /// Which fringe benefit amount an employee's payment summary reports: an exempt one (a positive exempt
        /// amount), a taxable one (a positive reportable amount), or a fringe benefit of someone paid outside FBT.
        /// </summary>
        public enum FringeBenefitIndicator
        {
            None,
            FringeBenefitAmountPositive,
            FringeBenefitAmountNegative,
            ReportablePaidToNonEmployeeInAustraliaFBT
        }

        /// <summary>
        /// "Y" (positive) when the exempt fringe benefit amount is reported, "N" (negative) when only the reportable
        /// one is, none when neither has an amount.
        /// </summary>
        public static FringeBenefitIndicator GetIndicator(int exemptAmount, int reportableAmount)
        {
            if (exemptAmount > 0)
            {
                return FringeBenefitIndicator.FringeBenefitAmountPositive;
            }
            return reportableAmount > 0 ? FringeBenefitIndicator.FringeBenefitAmountNegative : FringeBenefitIndicator.None;
        }

        /// <summary>
        /// The fringe benefit amount the individual record reports: the exempt amount when there is one, else the
        /// reportable amount.
        /// </summary>
        public static int ChooseFringeBenefitAmount(int exemptAmount, int reportableAmount)
        {
            return exemptAmount > 0 ? exemptAmount : reportableAmount;
        }

        /// <summary>
        /// An employee with both an exempt and a reportable fringe benefit amount gets a second record for the
        /// reportable one.
        /// </summary>
        public static bool RequiresTwoPaymentSummaries(int reportableAmount, int exemptAmount)
        {
            return reportableAmount > 0 && exemptAmount > 0;
        }

        /// <summary>The first of the given names ("" when there are none).</summary>
        public static string FirstGivenName(this string givenNames)
        {
            var names = SplitNames(givenNames);
            return names.Length > 0 ? names[0] : string.Empty;
        }

        /// <summary>The given names after the first ("" when there are none).</summary>
        public static string SecondGivenName(this string givenNames)
        {
            var names = SplitNames(givenNames);
            return names.Length > 1 ? string.Join(" ", names, 1, names.Length - 1) : string.Empty;
        }

        private static string[] SplitNames(string givenNames)
        {
            return (givenNames ?? string.Empty).Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// A payment summary amount in whole dollars as the annual report holds it: at most 99,999,999.
        /// </summary>
        public static int LimitAtoMaximum(this decimal amount)
        {
            const decimal maximum = 99999999m;
            return (int)Math.Truncate(amount > maximum ? maximum : amount);
        }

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
