namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    using System;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Class to provide validation for ABN field
    /// </summary>
    public static class ABNValidation
    {
        /// <summary>
        /// IsABNFormatValid method uses regex to validate if the field uses a valid format for AU ABN
        /// </summary>
        public static bool IsABNFormatValid(string abn)
        {
            // return false if no value has provided
            if (string.IsNullOrWhiteSpace(abn))
            {
                // Null, empty and whitespace-only input all fail without running the regex.
                return false;
            }

            // The 200 ms regex timeout is caught below and treated as an invalid ABN rather than
            // an exception.
            try
            {
                // return false if the regex is not matched
                if (!Regex.IsMatch(abn, "^[1-9](?=(?:\\D*\\d){10}\\D*$)[\\d\\s-]+\\d$", RegexOptions.None, TimeSpan.FromMilliseconds(200)))
                {
                    // The pattern requires a first digit from 1 to 9, exactly 11 digits in total,
                    // only digits, spaces or hyphens in between, and a digit at the end.
                    return false;
                }

                // if the regex is matched, then do validation digit checks
                string currentAbn = Regex.Replace(abn, @"\D", string.Empty);

                // There is one weight per digit; the regex guarantees exactly 11 digits, so the
                // index cannot run past this array.
                int[] weightings = { 10, 1, 3, 5, 7, 9, 11, 13, 15, 17, 19 };
                int sum = 0;

                for (int count = 0; count < currentAbn.Length; count++)
                {
                    int numericValue = int.Parse(currentAbn[count].ToString());
                    if (count == 0)
                    {
                        // The first digit is reduced by one before weighting, so a leading 5 adds
                        // 4 × 10 = 40 to the sum.
                        numericValue -= 1;
                    }

                    sum += numericValue * weightings[count];
                }

                // The number is valid only when the weighted sum is an exact multiple of 89.
                return sum % 89 == 0;
            }
            catch (RegexMatchTimeoutException)
            {
                return false;
            }
        }
    }
}
