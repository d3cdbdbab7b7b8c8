using VALNEVIK.Huxley.API.Entities;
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

        /// <summary>
        /// The number part of an identifier, after its classification digit ("1-1110" gives "1110").
        /// </summary>
        public static string GetAccountNumberFromIdentifier(string identifier)
        {
            var text = identifier ?? string.Empty;
            var dash = text.IndexOf('-');
            return dash >= 0 ? text.Substring(dash + 1) : text;
        }

        /// <summary>
        /// The identifier of an account number in the chart's section for the account type: the section's
        /// classification digit, a dash and the number in four digits (Income, 9999 gives "4-9999").
        /// </summary>
        public static string FormatAccountNumber(int accountType, int number)
        {
            return Classification((AccountType)accountType) + "-" + number.ToString("0000");
        }

        private static int Classification(AccountType accountType)
        {
            switch (accountType)
            {
                case AccountType.Liability:
                    return 2;
                case AccountType.Equity:
                    return 3;
                case AccountType.Income:
                    return 4;
                case AccountType.CostOfSales:
                    return 5;
                case AccountType.Expense:
                    return 6;
                case AccountType.OtherIncome:
                    return 8;
                case AccountType.OtherExpense:
                    return 9;
                default:
                    return 1;
            }
        }
    }
}
