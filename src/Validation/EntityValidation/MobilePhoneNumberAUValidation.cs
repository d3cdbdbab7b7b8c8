using System;
using System.Text.RegularExpressions;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    /// <summary>
    /// Format check only: there is no check of real number allocation.
    /// </summary>
    public static class MobilePhoneNumberAUValidation
    {
        /// <summary>
        /// Validates an Australian Phone Number with a regex.
        /// Australian Phone Numbers start with either 0 or +61, followed by 4 or 5 and eight more digits.
        /// Spaces and dashes are allowed between digits.
        /// </summary>
        public static bool IsAUMobilePhoneNumberFormatValid(string mobilePhoneNumber)
        {
            if (string.IsNullOrWhiteSpace(mobilePhoneNumber))
                return false;

            try
            {
                // The lookahead requires exactly eight more digits after the 4 or 5, with any
                // non-digits allowed between them. The character class then allows only digits,
                // spaces and dashes, and the number must end with a digit. E.g. "0412 345 678"
                // matches.
                return Regex.IsMatch(mobilePhoneNumber, @"^(?:0|\+61[\s-]?)[45](?=(?:\D*\d){8}\D*$)[\d\s-]+\d$", RegexOptions.None, TimeSpan.FromMilliseconds(200));
            }
            catch (RegexMatchTimeoutException)
            {
                return false;
            }
        }
    }
}
