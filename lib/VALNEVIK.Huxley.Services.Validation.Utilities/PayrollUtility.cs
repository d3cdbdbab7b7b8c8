using System;
using System.Linq;

namespace VALNEVIK.Huxley.Services.Validation.Utilities
{
    /// <summary>
    /// The checks of the payment summary details: ABN and WPN checksums, phone area codes, states, postcodes and
    /// countries of Australian addresses ("OTH" is the state of an address overseas).
    /// </summary>
    public static class PayrollUtility
    {
        private const string Overseas = "OTH";

        private static readonly string[] States = { "ACT", "NSW", "NT", "QLD", "SA", "TAS", "VIC", "WA", Overseas };

        private static readonly int[] AbnWeights = { 10, 1, 3, 5, 7, 9, 11, 13, 15, 17, 19 };

        private static readonly int[] WpnWeights = { 10, 7, 8, 4, 6, 3, 5, 2, 1 };

        private static string Digits(string value)
        {
            return new string((value ?? string.Empty).Where(c => !char.IsWhiteSpace(c)).ToArray());
        }

        /// <summary>A number of nine digits (spaces aside) is a withholding payer number; an ABN has eleven.</summary>
        public static bool LooksLikeWpn(string abnOrWpn)
        {
            var digits = Digits(abnOrWpn);
            return digits.Length == 9 && digits.All(char.IsDigit);
        }

        /// <summary>A WPN whose digits, weighted 10,7,8,4,6,3,5,2,1, add up to a multiple of 11.</summary>
        public static bool IsValidWpn(string wpn)
        {
            return LooksLikeWpn(wpn) && Digits(wpn).Select((c, i) => (c - '0') * WpnWeights[i]).Sum() % 11 == 0;
        }

        /// <summary>
        /// An ABN of eleven digits which, with one taken off the first and weighted 10,1,3,...,19, add up to a
        /// multiple of 89.
        /// </summary>
        public static bool IsValidAbn(string abn)
        {
            var digits = Digits(abn);
            if (digits.Length != 11 || !digits.All(char.IsDigit) || digits[0] == '0')
            {
                return false;
            }
            var sum = digits.Select((c, i) => (c - '0' - (i == 0 ? 1 : 0)) * AbnWeights[i]).Sum();
            return sum % 89 == 0;
        }

        /// <summary>A phone number starts with its area code (a 0); no number is not checked here.</summary>
        public static bool IsValidStd(string phone)
        {
            var digits = PhoneDigits(phone);
            return digits.Length == 0 || digits[0] == '0';
        }

        /// <summary>A phone number with its area code has ten digits; no number is not checked here.</summary>
        public static bool IsValidStdLength(string phone)
        {
            var digits = PhoneDigits(phone);
            return digits.Length == 0 || digits.Length == 10;
        }

        private static string PhoneDigits(string phone)
        {
            return new string((phone ?? string.Empty).Where(char.IsDigit).ToArray());
        }

        /// <summary>One of the states and territories, or OTH for an address overseas.</summary>
        public static bool StateIsValid(string state)
        {
            return States.Contains((state ?? string.Empty).Trim().ToUpperInvariant());
        }

        /// <summary>
        /// A postcode of four digits in the ranges of the state (an address overseas has none, or 9999).
        /// </summary>
        public static bool PostCodeAllowed(string state, string postcode)
        {
            var code = (postcode ?? string.Empty).Trim();
            var st = (state ?? string.Empty).Trim().ToUpperInvariant();
            if (st == Overseas)
            {
                return code.Length == 0 || code == "9999";
            }
            if (code.Length != 4 || !code.All(char.IsDigit))
            {
                return false;
            }
            var n = int.Parse(code);
            switch (st)
            {
                case "NSW":
                    return (n >= 1000 && n <= 2599) || (n >= 2619 && n <= 2899) || (n >= 2921 && n <= 2999);
                case "ACT":
                    return (n >= 200 && n <= 299) || (n >= 2600 && n <= 2618) || (n >= 2900 && n <= 2920);
                case "VIC":
                    return (n >= 3000 && n <= 3999) || (n >= 8000 && n <= 8999);
                case "QLD":
                    return (n >= 4000 && n <= 4999) || (n >= 9000 && n <= 9999);
                case "SA":
                    return n >= 5000 && n <= 5999;
                case "WA":
                    return n >= 6000 && n <= 6999;
                case "TAS":
                    return n >= 7000 && n <= 7999;
                case "NT":
                    return n >= 800 && n <= 999;
                default:
                    return false;
            }
        }

        /// <summary>An address overseas must name its country.</summary>
        public static bool CountryRequired(string state, string country)
        {
            return IsOverseas(state) && string.IsNullOrWhiteSpace(country);
        }

        /// <summary>
        /// An Australian address names no other country than Australia, and one overseas does not name Australia.
        /// </summary>
        public static bool CountryIsNotValid(string state, string country)
        {
            if (string.IsNullOrWhiteSpace(country))
            {
                return false;
            }
            var isAustralia = string.Equals(country.Trim(), "Australia", StringComparison.OrdinalIgnoreCase);
            return IsOverseas(state) ? isAustralia : !isAustralia;
        }

        private static bool IsOverseas(string state)
        {
            return string.Equals((state ?? string.Empty).Trim(), Overseas, StringComparison.OrdinalIgnoreCase);
        }
    }
}
