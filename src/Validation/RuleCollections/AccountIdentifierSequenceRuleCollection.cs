/*
 * Declares the server-only Error rules for an ISAPIAccountIdentifierSequence. The sequence must
 * belong to a bank-type account and be of the BankAccount type. Its prefix and format specifier
 * are length-limited, the format specifier must also be non-null, and MaxValue is bounded from
 * both sides. The custom checks come from AccountIdentifierSequenceValidation and the generic ones
 * from CommonBusinessRules.
 */
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.ValidationFramework;
    using API = VALNEVIK.Huxley.API;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;
    using System;
    using VALNEVIK.Huxley.Services.API.Entities;

    public class AccountIdentifierSequenceRuleCollection : RuleCollection<ISAPIAccountIdentifierSequence>
    {
        private const string PROPERTY_ACCOUNT_ID = "AccountId";
        private const string PROPERTY_PREFIX = "Prefix";
        private const string PROPERTY_TYPE = "Type";
        private const string PROPERTY_MAX_VALUE = "MaxValue";
        private const string PROPERTY_FORMAT_SPECIFIER = "FormatSpecifier";

        public AccountIdentifierSequenceRuleCollection()
            : base()
        {
            this.Add(new BusinessRule(AccountIdentifierSequenceValidation.AccountIdIsBankType, VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_ACCOUNT_ID, "AccountId must be Bank type only.", VALNEVIK.Huxley.API.Core.Validation.RuleType.ServerOnly));
            // The five-character limit appears only in this message text. Changing the limit the
            // rule enforces means updating this message as well.
            this.Add( new BusinessRule(CommonBusinessRules.StringMaxLength, VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_PREFIX, "Prefix should not have more than 5 characters.", VALNEVIK.Huxley.API.Core.Validation.RuleType.ServerOnly));
            this.Add(new BusinessRule(AccountIdentifierSequenceValidation.TypeIsBankAccount, VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_TYPE, "EventType must be BankAccount only.", VALNEVIK.Huxley.API.Core.Validation.RuleType.ServerOnly));
            // MaxValue is a long with a minimum and a maximum rule. Going by the messages, the
            // accepted range is a positive value no greater than 9999999999999, which has thirteen
            // digits.
            this.Add(new BusinessRule(CommonBusinessRules.LongMinValue, VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_MAX_VALUE, "You must enter a positive value.", VALNEVIK.Huxley.API.Core.Validation.RuleType.ServerOnly));
            this.Add(new BusinessRule(CommonBusinessRules.LongMaxValue, VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_MAX_VALUE, "Max Value should not be more than 9999999999999.", VALNEVIK.Huxley.API.Core.Validation.RuleType.ServerOnly));
            this.Add(new BusinessRule(CommonBusinessRules.StringNotNull, VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_FORMAT_SPECIFIER, "Format Specifier should not have more than 8 characters.", VALNEVIK.Huxley.API.Core.Validation.RuleType.ServerOnly));
            this.Add(new BusinessRule(CommonBusinessRules.StringMaxLength, VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_FORMAT_SPECIFIER, "Format Specifier should not have more than 8 characters.", VALNEVIK.Huxley.API.Core.Validation.RuleType.ServerOnly));
        }
    }
}
