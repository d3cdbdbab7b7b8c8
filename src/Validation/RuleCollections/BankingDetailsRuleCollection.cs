/*
 * Builds the Save-time rule set for IBankingDetails. Most string fields get a maximum-length rule
 * paired with a regular-expression format rule. AccountName also has an upper-case rule,
 * AccountNumber has an extra check from BankingDetailsValidation.CheckNZBankAccount, BankNumber
 * has only a format rule, and FinancialInstitutionName has only a length rule. Every rule has
 * Error severity and RuleType.Save.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    /// <summary>
    /// Rules are keyed by the property-name strings below, so each must match the IBankingDetails
    /// member it is meant for.
    /// </summary>
    public class BankingDetailsRuleCollection : RuleCollection<IBankingDetails>
    {
        private const string PROPERTY_BANK_NUMBER = "BankNumber";
        private const string PROPERTY_ACCOUNT_NUMBER = "AccountNumber";
        private const string PROPERTY_ABA_ACCOUNT_NUMBER = "ABAAccountNumber";
        private const string PROPERTY_ACCOUNT_NAME = "AccountName";
        private const string PROPERTY_DETAIL1 = "Detail1";
        private const string PROPERTY_DETAIL2 = "Detail2";
        private const string PROPERTY_DETAIL3 = "Detail3";
        private const string PROPERTY_BANK_NAME = "BankName";
        private const string PROPERTY_FINANCIAL_INSTITUTION_NAME = "FinancialInstitutionName";

        public BankingDetailsRuleCollection()
        {
            // This is the only rule in the collection that carries a ValidationCodes value,
            // BankNumberInvalidFormat, in addition to its message. The message names a format, but
            // no pattern is passed here.
            Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, Severity.Error, PROPERTY_BANK_NUMBER,
                    "BankNumber should be in 999-999 format.",
                    RuleType.Save, ValidationCodes.BankNumberInvalidFormat));

            //Input Validation
            Add(new BusinessRule (CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_ACCOUNT_NUMBER, "AccountNumber should not have more than 20/19 characters.", RuleType.Save));
            // The length and regex rules receive no limit or pattern in these calls. The two
            // numbers quoted in the length messages are message text only.
            Add(new BusinessRule (CommonBusinessRules.RegularExpressionMatch, Severity.Error, PROPERTY_ACCOUNT_NUMBER, "AccountNumber format is invalid.", RuleType.Save));
            // This rule shares its message with the regex rule above, so the message alone does
            // not show which of the two checks failed.
            Add(new BusinessRule(BankingDetailsValidation.CheckNZBankAccount, Severity.Error, PROPERTY_ACCOUNT_NUMBER, "AccountNumber format is invalid.", RuleType.Save));
            // For ABAAccountNumber the format rule is registered before the length rule, which is
            // the reverse of the other fields.
            Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, Severity.Error, PROPERTY_ABA_ACCOUNT_NUMBER, "ABAAccountNumber format is invalid.", RuleType.Save));
            Add(new BusinessRule (CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_ABA_ACCOUNT_NUMBER, "ABAAccountNumber should not have more than 9 characters.", RuleType.Save));
            Add(new BusinessRule (CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_ACCOUNT_NAME, "AccountName should not have more than 32/20 characters.", RuleType.Save));
            Add(new BusinessRule (CommonBusinessRules.RegularExpressionMatch, Severity.Error, PROPERTY_ACCOUNT_NAME, "AccountName format is invalid.", RuleType.Save));
            Add(new BusinessRule (CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_DETAIL1, "Detail1 should not have more than 18/12 characters.", RuleType.Save));
            Add(new BusinessRule (CommonBusinessRules.RegularExpressionMatch, Severity.Error, PROPERTY_DETAIL1, "Detail1 format is invalid.", RuleType.Save));
            Add(new BusinessRule (CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_DETAIL2, "Detail2 should not have more than 18/12 characters.", RuleType.Save));
            Add(new BusinessRule (CommonBusinessRules.RegularExpressionMatch, Severity.Error, PROPERTY_DETAIL2, "Detail2 format is invalid.", RuleType.Save));
            Add(new BusinessRule (CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_DETAIL3, "Detail3 should not have more than 18/12 characters.", RuleType.Save));
            Add(new BusinessRule (CommonBusinessRules.RegularExpressionMatch, Severity.Error, PROPERTY_DETAIL3, "Detail3 format is invalid.", RuleType.Save));
            // This is AccountName's third rule, registered apart from its length and format rules.
            Add(new BusinessRule (CommonBusinessRules.UpperCaseRequired, Severity.Error, PROPERTY_ACCOUNT_NAME, "AccountName should be upper case", RuleType.Save));
            Add(new BusinessRule (CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_BANK_NAME, "BankName should not have more than 32 characters.", RuleType.Save));
            Add(new BusinessRule (CommonBusinessRules.RegularExpressionMatch, Severity.Error, PROPERTY_BANK_NAME, "BankName format is invalid.", RuleType.Save));
            // Unlike BankName, this field gets no format rule, only a length limit.
            Add(new BusinessRule (CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_FINANCIAL_INSTITUTION_NAME, "FinancialInstitutionName should not have more than 80 characters.", RuleType.Save));
           
        }


    }
}
