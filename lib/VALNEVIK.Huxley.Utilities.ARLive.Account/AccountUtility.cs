using System.Linq;

namespace VALNEVIK.Huxley.Utilities.ARLive.Account
{
    /// <summary>
    /// Account identifiers and numbers.
    /// </summary>
    public static class AccountUtility
    {
        /// <summary>
        /// The account number of an identifier: its digits, read as a number ("1-1110" gives 11110).
        /// </summary>
        public static long GetIntAccountNumberFromIdentifier(string identifier)
        {
            var digits = new string((identifier ?? string.Empty).Where(char.IsDigit).ToArray());
            return digits.Length == 0 ? 0 : long.Parse(digits);
        }
    }
}
