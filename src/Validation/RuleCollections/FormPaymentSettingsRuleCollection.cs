/*
 * Builds the validation rule set for IFormPaymentSettings from eleven error-severity BusinessRule
 * entries added in the constructor. They cover the formats of bank number, account number, account
 * name and bank name, and the presence of bank details through separate AU and NZ checks. They
 * also cover the PayID value's length, its presence, and its email, mobile-number and ABN formats.
 * Each check comes either from the shared CommonBusinessRules or from
 * FormPaymentSettingsValidation, and each is bound to a property-name string that its message is
 * attached to.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Forms;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class FormPaymentSettingsRuleCollection : RuleCollection<IFormPaymentSettings>
    {
        /// <summary>
        /// These keys are plain string literals, so unlike lambda-derived names they are not
        /// checked by the compiler against the interface members.
        /// </summary>
        private const string PROPERTY_BANK_DETAILS = "BankDetails";
        private const string PROPERTY_ACCOUNT_NUMBER = "AccountNumber";
        private const string PROPERTY_BANK_NUMBER = "BankNumber";
        private const string PROPERTY_ACCOUNT_NAME = "AccountName";
        private const string PROPERTY_BANK_NAME = "BankName";
        private const string PROPERTY_PAYIDTYPE = "PayIdType";
        private const string PROPERTY_PAYIDVALUE = "PayIdValue";

        public FormPaymentSettingsRuleCollection()
        {
            // This is the only rule in the collection given an explicit code from ValidationCodes
            // and a trailing false argument; the others use the shorter constructor. No pattern is
            // passed, so the 999-999 shape quoted in the message is not set by this registration.
            Add(new BusinessRule(
                       CommonBusinessRules.RegularExpressionMatch,
                       Severity.Error,
                       PROPERTY_BANK_NUMBER,
                       "BankNumber should be in 999-999 format.",
                       VALNEVIK.Huxley.API.Core.Validation.RuleType.Validation,
                       ValidationCodes.FormPaymentSettings_BankNumber_InvalidFormat,
                       false));

            // RegularExpressionMatch is bound to three properties here (BankNumber, AccountNumber
            // and BankName), and only the property name and message differ between them.
            Add(new BusinessRule(
                    CommonBusinessRules.RegularExpressionMatch,
                    Severity.Error,
                    PROPERTY_ACCOUNT_NUMBER,
                    "AccountNumber format is invalid.",
                    VALNEVIK.Huxley.API.Core.Validation.RuleType.Validation));

            // The AU and NZ bank-detail checks share the BankDetails key and the same message, so
            // a reported error does not by itself show which of the two produced it.
            Add(new BusinessRule(
                    FormPaymentSettingsValidation.ValidateBankDetailsAU,
                    Severity.Error,
                    PROPERTY_BANK_DETAILS,
                    "Missing Bank Details.",
                    VALNEVIK.Huxley.API.Core.Validation.RuleType.Validation));

            Add(new BusinessRule(
                    FormPaymentSettingsValidation.ValidateBankDetailsNZ,
                    Severity.Error,
                    PROPERTY_BANK_DETAILS,
                    "Missing Bank Details.",
                    VALNEVIK.Huxley.API.Core.Validation.RuleType.Validation));

            Add(new BusinessRule(
                    CommonBusinessRules.UpperCaseRequired,
                    Severity.Error,
                    PROPERTY_ACCOUNT_NAME,
                    "AccountName should be upper case",
                    VALNEVIK.Huxley.API.Core.Validation.RuleType.Validation));

            Add(new BusinessRule(
                    CommonBusinessRules.RegularExpressionMatch,
                    Severity.Error,
                    PROPERTY_BANK_NAME,
                    "BankName format is invalid.",
                    VALNEVIK.Huxley.API.Core.Validation.RuleType.Validation));
            
            // Four rules target PayIdValue: a length cap, a presence check, and three format
            // checks for email, mobile number and ABN. Their errors share one property key and
            // differ only by message.
            Add(new BusinessRule(
                    CommonBusinessRules.StringMaxLength,
                    Severity.Error,
                    PROPERTY_PAYIDVALUE,
                    "PayID value should not have more than 254 characters.",
                    VALNEVIK.Huxley.API.Core.Validation.RuleType.Validation));

            Add(new BusinessRule(
                FormPaymentSettingsValidation.ValidatePayIdValueExists,
                Severity.Error,
                PROPERTY_PAYIDVALUE,
                "Missing PayID Value.",
                VALNEVIK.Huxley.API.Core.Validation.RuleType.Validation));

            Add(new BusinessRule(
                FormPaymentSettingsValidation.ValidatePayIdValue_EmailFormat,
                Severity.Error,
                PROPERTY_PAYIDVALUE,
                "PayID email format is invalid.",
                VALNEVIK.Huxley.API.Core.Validation.RuleType.Validation));

            Add(new BusinessRule(
                FormPaymentSettingsValidation.ValidatePayIdValue_AUMobileNumberFormat,
                Severity.Error,
                PROPERTY_PAYIDVALUE,
                "PayID mobile phone format is invalid.",
                VALNEVIK.Huxley.API.Core.Validation.RuleType.Validation));

            Add(new BusinessRule(
                FormPaymentSettingsValidation.ValidatePayIdValue_ABNFormat,
                Severity.Error,
                PROPERTY_PAYIDVALUE,
                "PayID ABN format is invalid.",
                VALNEVIK.Huxley.API.Core.Validation.RuleType.Validation));
        }
    }
}
