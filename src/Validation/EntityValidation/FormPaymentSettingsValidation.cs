/*
 * Rule callbacks for form payment settings: bank details for two regions, and a PayId that must be
 * present and match the format of its PayIdType. Each casts the business object to
 * IFormPaymentSettings, and on failure writes a ValidationCodes value to args.Result.Code and
 * returns false. The NZ rule calls BankAccountNumberValidation.CheckNZBankAccount and translates
 * its result through resultMapping. The PayId format rules call EmailAddressFormatValidation,
 * ABNValidation and MobilePhoneNumberAUValidation.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Forms;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using System.Collections.Generic;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class FormPaymentSettingsValidation
    {
        /// <summary>
        /// Covers every failure result that CheckNZBankAccount returns. If a new result is added
        /// there without an entry here, the lookup in ValidateBankDetailsNZ throws
        /// KeyNotFoundException.
        /// </summary>
        private static IDictionary<BankAccountValidationResult, ValidationCodes> resultMapping = new Dictionary<BankAccountValidationResult, ValidationCodes>()
        {
            { BankAccountValidationResult.InvalidAccountNumber, ValidationCodes.NZBankIsNotValid},
            { BankAccountValidationResult.InvalidAccountNumber_TooShort, ValidationCodes.NZBankAccountTooShort},
            { BankAccountValidationResult.InvalidBankCode, ValidationCodes.NZBankHasInvalidBankCode},
            { BankAccountValidationResult.InvalidBranchCode, ValidationCodes.NZBankHasInvalidBranchCode},
            { BankAccountValidationResult.InvalidSuffix, ValidationCodes.NZBankHasInvalidSuffix}
        };

        public static bool ValidateBankDetailsAU(object businessObject, BusinessRuleArgs args)
        {
            var formPaymentSettings = (IFormPaymentSettings)businessObject;
            // With direct deposit off nothing is checked. With it on, both the account number and
            // the bank number must be non-empty.
            if (formPaymentSettings.EnableDirectDeposit)
            {
                if(string.IsNullOrEmpty(formPaymentSettings.AccountNumber) || string.IsNullOrEmpty(formPaymentSettings.BankNumber))
                {
                    args.Result.Code = ValidationCodes.FormPaymentSettings_DirectDepositMissingAUBankDetails;
                    return false;
                }
            }
            return true;
        }

        public static bool ValidateBankDetailsNZ(object businessObject, BusinessRuleArgs args)
        {
            var formPaymentSettings = (IFormPaymentSettings)businessObject;
            // A missing account number fails only when direct deposit is on.
            if (formPaymentSettings.EnableDirectDeposit && string.IsNullOrEmpty(formPaymentSettings.AccountNumber))
            {
                args.Result.Code = ValidationCodes.FormPaymentSettings_DirectDepositMissingNZAccountNumber;
                return false;
            }
            // An account number that is present is checked even when direct deposit is off, so a
            // stored but unused number must still be valid.
            if (!string.IsNullOrEmpty(formPaymentSettings.AccountNumber))
            {
                // Non-digit input gives an invalid account number result.
                var validationResult = BankAccountNumberValidation.CheckNZBankAccount(formPaymentSettings.AccountNumber);
                if (validationResult != BankAccountValidationResult.Succeed)
                {
                    args.Result.Code = resultMapping[validationResult];
                    return false;
                }
            }

            return true; ;
        }

        public static bool ValidatePayIdValueExists(object businessObject, BusinessRuleArgs args)
        {
            var formPaymentSettings = (IFormPaymentSettings)businessObject;
            // Uses IsNullOrEmpty, so a whitespace-only value passes here and is rejected instead
            // by the format rule for the selected type.
            if (formPaymentSettings.EnablePayId && string.IsNullOrEmpty(formPaymentSettings.PayIdValue))
            {
                args.Result.Code = ValidationCodes.FormPaymentSettings_PayIdValueIsRequired;
                return false;
            }

            return true;
        }

        public static bool ValidatePayIdValue_EmailFormat(object businessObject, BusinessRuleArgs args)
        {
            var formPaymentSettings = (IFormPaymentSettings)businessObject;
            // Applies only to Email PayIds, and whitespace and malformed values share one code.
            // IsEmailFormatValid rejects values over 254 characters, converts the domain with
            // IdnMapping, and requires a single @ followed by a domain containing a dot.
            if (formPaymentSettings.EnablePayId && formPaymentSettings.PayIdType == PayIdType.Email)
            {
                if (string.IsNullOrWhiteSpace(formPaymentSettings.PayIdValue))
                {
                    args.Result.Code = ValidationCodes.FormPaymentSettings_PayIdValueIsNotValid;

                    return false;
                }

                if (!EmailAddressFormatValidation.IsEmailFormatValid(formPaymentSettings.PayIdValue))
                {
                    args.Result.Code = ValidationCodes.FormPaymentSettings_PayIdValueIsNotValid;

                    return false;
                }
            }

            return true;
        }

        public static bool ValidatePayIdValue_ABNFormat(object businessObject, BusinessRuleArgs args)
        {
            var formPaymentSettings = (IFormPaymentSettings)businessObject;
            // Same shape as the email rule, for ABN PayIds and with its own code.
            if (formPaymentSettings.EnablePayId && formPaymentSettings.PayIdType == PayIdType.ABN)
            {
                if (string.IsNullOrWhiteSpace(formPaymentSettings.PayIdValue))
                {
                    args.Result.Code = ValidationCodes.FormPaymentSettings_PayId_ABNValueIsNotValid;

                    return false;
                }

                if (!ABNValidation.IsABNFormatValid(formPaymentSettings.PayIdValue))
                {
                    args.Result.Code = ValidationCodes.FormPaymentSettings_PayId_ABNValueIsNotValid;

                    return false;
                }
            }

            return true;
        }

        public static bool ValidatePayIdValue_AUMobileNumberFormat(object businessObject, BusinessRuleArgs args)
        {
            var formPaymentSettings = (IFormPaymentSettings)businessObject;
            // For AU mobile PayIds the value must start with 0 or +61, then 4 or 5, then eight
            // more digits, with spaces or hyphens allowed between digits. For example, '0412 345
            // 678' passes.
            if (formPaymentSettings.EnablePayId && formPaymentSettings.PayIdType == PayIdType.AUMobileNumber)
            {
                if (string.IsNullOrWhiteSpace(formPaymentSettings.PayIdValue))
                {
                    args.Result.Code = ValidationCodes.FormPaymentSettings_PayId_AUMobileNumberValueIsNotValid;

                    return false;
                }

                if (!MobilePhoneNumberAUValidation.IsAUMobilePhoneNumberFormatValid(formPaymentSettings.PayIdValue))
                {
                    args.Result.Code = ValidationCodes.FormPaymentSettings_PayId_AUMobileNumberValueIsNotValid;

                    return false;
                }
            }

            return true;
        }
    }
}
