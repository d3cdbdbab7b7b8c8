/*
 * Collects the server-only Error rules for an IAccountBankDetail value. The company trading name
 * and the bank code are each checked for maximum length and then for format, and the direct-entry
 * user id is checked for format only. None of these rules carries a validation code, so failures
 * are told apart only by property name and message.
 */
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.ValidationFramework;
    using API = VALNEVIK.Huxley.API;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;

    public class AccountBankDetailRuleCollection : RuleCollection<VALNEVIK.Huxley.API.ValueObjects.IAccountBankDetail>
    {
        /// <summary>
        /// These plain strings name the properties the rules target. The compiler does not tie them
        /// to IAccountBankDetail, so renaming a property on that interface leaves these values
        /// unchanged and they must be edited by hand.
        /// </summary>
        private const string PROPERTY_COMPANY_TRADING_NAME = "CompanyTradingName";
        private const string PROPERTY_BANK_CODE = "BankCode";
        private const string PROPERTY_DIRECTENTRYUSERID = "DirectEntryUserId";

        public AccountBankDetailRuleCollection()
            : base()
        {
            this.Add(new BusinessRule(CommonBusinessRules.StringMaxLength, VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_COMPANY_TRADING_NAME, "Company Trading Name is greater than maximum allowable length.", VALNEVIK.Huxley.API.Core.Validation.RuleType.ServerOnly));
            this.Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_COMPANY_TRADING_NAME, "Company trading name text is not a valid format.", VALNEVIK.Huxley.API.Core.Validation.RuleType.ServerOnly));
            this.Add(new BusinessRule(CommonBusinessRules.StringMaxLength, VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_BANK_CODE, "Code is greater than maximum allowable length.", VALNEVIK.Huxley.API.Core.Validation.RuleType.ServerOnly));
            this.Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_BANK_CODE, "Code format is invalid.", VALNEVIK.Huxley.API.Core.Validation.RuleType.ServerOnly));
            this.Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_DIRECTENTRYUSERID, "Direct Entry User ID is not a valid format", VALNEVIK.Huxley.API.Core.Validation.RuleType.ServerOnly));
        }
    }
}
