using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class EmailAddressFormatValidation
    {
        /// <summary>
        /// Validates email address with a regex.
        /// </summary>
        public static bool IsEmailFormatValid(string email)
        {
            // Converts the part after the first '@' to its ASCII (punycode) form, so Unicode
            // domains can pass the ASCII-only check below.
            string DomainMapper(Match match)
            {
                // IdnMapping class with default property values.
                IdnMapping idn = new IdnMapping();

                // Use IdnMapping class to convert Unicode domain names.
                string domainName = idn.GetAscii(match.Groups[2].Value);

                // Return the original local part with the converted part of the domain name...
                return match.Groups[1].Value + domainName;
            }

            if (string.IsNullOrWhiteSpace(email))
                return false; // No email format has been provided.

            //RFC 5321 section 4.5.3.1.3 states a path is the maximum buffer size for all validation rules.
            if (email.Length > 254)
                return false; // Is larger than RFC 5321 recommended length to fail.

            try
            {
                // Normalize the domain.
                // Typically we are more strict on formats and look to ensure we match the format exactly and do not trim whitespaces.
                email = Regex.Replace(email, @"(@)(.+)$", DomainMapper, RegexOptions.None, TimeSpan.FromMilliseconds(200));
            }
            catch (RegexMatchTimeoutException)
            {
                return false;
            }
            catch (ArgumentException)
            {
                return false;
            }

            try
            {
                // Validate Email Address.
                return Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$", RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
            }
            catch (RegexMatchTimeoutException)
            {
                return false;
            }
        }
    }
}
