/*
 * Validates the New Zealand account number on banking details, translating each failure result
 * from BankAccountNumberValidation into a validation code; a null or empty number is not checked.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class BankingDetailsValidation
    {
        public static bool CheckNZBankAccount(object businessObject, BusinessRuleArgs args)
        {
            string accountNumber = ((IBankingDetails)businessObject).AccountNumber;
            if (!string.IsNullOrEmpty(accountNumber))
            {
                var validationResult = BankAccountNumberValidation.CheckNZBankAccount(accountNumber);
                if (validationResult == BankAccountValidationResult.Succeed)
                {
                    return true;
                }

                // Every result other than Succeed needs an entry in resultMapping, because the
                // dictionary indexer throws KeyNotFoundException for a missing key.
                args.Result.Code = resultMapping[validationResult];
                return false;
            }
            return true;
        }

        /// <summary>
        /// A static map built once for the type and shared by every call, pairing five failure
        /// results with their validation codes.
        /// </summary>
        private static IDictionary<BankAccountValidationResult, ValidationCodes> resultMapping = new Dictionary<BankAccountValidationResult, ValidationCodes>()
        {
            { BankAccountValidationResult.InvalidAccountNumber, ValidationCodes.BankAccountInvalidAccountNumber },
            { BankAccountValidationResult.InvalidAccountNumber_TooShort, ValidationCodes.BankAccountInvalidAccountNumberTooShort },
            { BankAccountValidationResult.InvalidBankCode, ValidationCodes.BankAccountInvalidBankCode },
            { BankAccountValidationResult.InvalidBranchCode, ValidationCodes.BankAccountInvalidBranchCode },
            { BankAccountValidationResult.InvalidSuffix, ValidationCodes.BankAccountInvalidSuffix }
        };
    }
}
