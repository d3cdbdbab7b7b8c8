using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace VALNEVIK.Huxley.ValidationFramework
{
    /// <summary>
    /// Whether a company name is free of the product's and its maker's trademarks: a company file may not be
    /// named as if it were the maker's own (the trademark as a word of the name, in any case).
    /// </summary>
    public static class CompanyNameContentValidator
    {
        private static readonly string[] Trademarks = { "VALNEVIK", "Huxley" };

        public static bool IsValid(string companyName)
        {
            if (string.IsNullOrEmpty(companyName))
            {
                return true;
            }
            return !Trademarks.Any(t => Regex.IsMatch(companyName, @"\b" + Regex.Escape(t) + @"\b", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant));
        }
    }
}
