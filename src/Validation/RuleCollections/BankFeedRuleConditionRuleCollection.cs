/*
 * Checks one condition of a bank feed rule, made of a field, a match kind and a value.
 * CriteriaValue gets three rules: it must not be blank, must stay within the 255-character limit
 * its message gives, and must pass an amount format check. The match kind and the field each get
 * one check from BankFeedRuleConditionValidation. Unlike the account and allocation collections,
 * none of these rules passes the INVARIENT argument.
 */
using static VALNEVIK.Huxley.API.Core.Validation.RuleType;
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.BankFeeds;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;
    using VALNEVIK.Huxley.Utilities.Reflection;
    using VALNEVIK.Huxley.ValidationFramework;
    using static VALNEVIK.Huxley.API.Core.Validation.Severity;
    using static VALNEVIK.Huxley.ValidationFramework.CommonBusinessRules;

    public class BankFeedRuleConditionRuleCollection : RuleCollection<IBankFeedRuleCondition>
    {
        private static readonly string PROPERTY_CRITERIA_FIELD = ObjectDescriber.GetName((IBankFeedRuleCondition e) => e.CriteriaField);
        private static readonly string PROPERTY_CRITERIA_MATCH = ObjectDescriber.GetName((IBankFeedRuleCondition e) => e.CriteriaMatch);
        private static readonly string PROPERTY_CRITERIA_VALUE = ObjectDescriber.GetName((IBankFeedRuleCondition e) => e.CriteriaValue);

        public BankFeedRuleConditionRuleCollection()
        {
            Add(new BusinessRule(StringRequired, Error, PROPERTY_CRITERIA_VALUE, "Cannot be blank"));
            Add(new BusinessRule(StringMaxLength, Error, PROPERTY_CRITERIA_VALUE, "Should not have more than 255 characters."));            
            // By its message, this check accepts only a positive decimal with at most two decimal
            // places. Whether that applies to every condition or only to amount conditions is
            // decided inside the called check.
            Add(new BusinessRule(BankFeedRuleConditionValidation.CriteriaValueIsValidAmount, Error, PROPERTY_CRITERIA_VALUE, "Should be a positive decimal number with at most two decimal points."));
            // Per its message, only an equals match is allowed when the field is Amount. The rule
            // concerns two properties but reports its failure against CriteriaMatch.
            Add(new BusinessRule(BankFeedRuleConditionValidation.IsValidCriteriaMatchWhenCriteriaFieldIsAmount, Error, PROPERTY_CRITERIA_MATCH, "Check CriteriaMatch can only be equals when CriteriaField is Amount."));            
            Add(new BusinessRule(BankFeedRuleConditionValidation.IsCriteriaFieldValid, Error, PROPERTY_CRITERIA_FIELD, "Invalid Criteria Field"));            
        }
    }
}
