/*
 * Company-level rules: the company name must satisfy CompanyNameContentValidator, and a payee
 * number, when present, must be eight digits whose weighted mod-10 checksum works out to zero.
 */
using System;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class CompanyValidation
    {
        public static bool ValidateCompanyName(object businessObject, BusinessRuleArgs e)
        {
            var businessEntity = (ICompany)businessObject;

            if (CompanyNameContentValidator.IsValid(businessEntity.CompanyName))
            {
                return true;
            }
            else
            {
                e.Result.Code = ValidationCodes.ContainsInvalidTrademarks;
                return false;
            }
        }
        /// <summary>
        /// A null or empty payee number is allowed; otherwise the length test runs first, so only
        /// eight-character values reach the checksum.
        /// </summary>
        public static bool ValidatePayeeNumber(object businessObject, BusinessRuleArgs e)
        {
            var payeeNumber = ((ICompany)businessObject).PayeeNumber;

            if (string.IsNullOrEmpty(payeeNumber))
            {
                return true;
            }

            if (payeeNumber.Length != 8 || !ValidMod10V01Checksum(payeeNumber))
            {
                e.Result.Code = ValidationCodes.PayeeNumberChecksumIsInvalid;
                return false;
            }

            return true;
        }

        private static bool ValidMod10V01Checksum(string s)
        {
            var weights = new[] { 2, 1 };
            return ComputeMod10Checksum(s, weights, 2) == 0;
        }

        /// <summary>
        /// startPos aligns the weights to the string's end; for eight characters it is 2, giving
        /// weights 2,1,2,1,... from the first digit, and products over 9 have their digits summed.
        /// Example '12345674': 2+2+6+4+1+6+5+4 = 30, so the result is 0 and the number passes. A
        /// non-digit returns -1, which never equals 0.
        /// </summary>
        private static int ComputeMod10Checksum(String s, int[] weights, int n)
        {
            var startPos = n - s.Length % n;
            var sum = 0;
            var digit = 0;

            for (var i = 0; i < s.Length; i++)
            {
                digit = s[i] - '0';
                if (digit < 0 || digit > 9)
                {
                    return -1;
                }

                digit *= weights[(i + startPos) % n];
                digit = digit / 10 + digit % 10;
                digit = digit / 10 + digit % 10;
                sum += digit;
            }
            return (10 - sum % 10) % 10;
        }
    }
}
