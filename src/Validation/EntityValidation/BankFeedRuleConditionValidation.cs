/*
 * Rule callbacks for bank feed rule conditions. Each casts the business object to
 * IBankFeedRuleCondition, and on failure writes a ValidationCodes value into args.Result.Code and
 * returns false.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.BankFeeds;
using VALNEVIK.Huxley.Core.Validation;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public class BankFeedRuleConditionValidation
    {
        public static bool CriteriaValueIsValidAmount(object businessObject, BusinessRuleArgs args)
        {
            var ruleCondition = (IBankFeedRuleCondition)businessObject;

            // Only non-empty criteria values on the Amount field are parsed. Every other field,
            // and an empty value, pass this rule.
            if (ruleCondition.CriteriaField != (int)BankFeedRuleCriteriaField.Amount || ruleCondition.CriteriaValue.Equals(string.Empty))
                return true;

            // The helper decides pass or fail. The three callbacks only record which code explains
            // a failure, so the code set is the one from whichever callback the helper invokes.
            return ValidateAmounts.ValidateBankRuleConditionAmounts(ruleCondition.CriteriaValue, () =>
            {
                args.Result.Code = ValidationCodes.BankRuleConditionCriteriaValueAmountWrongSigns;
            }, () =>
            {
                args.Result.Code = ValidationCodes.BankRuleConditionCriteriaValueAmountAllSameSigns;
            }, () =>
            {
                args.Result.Code = ValidationCodes.BankRuleConditionCriteriaValueAmountNotValid;
            });
        }

        public static bool IsValidCriteriaMatchWhenCriteriaFieldIsAmount(object businessObject, BusinessRuleArgs args)
        {
            var ruleCondition = (IBankFeedRuleCondition)businessObject;

            // Amount conditions must use the RangeOf match; other fields accept any match value
            // here.
            if (ruleCondition.CriteriaField == (int)BankFeedRuleCriteriaField.Amount && ruleCondition.CriteriaMatch != (int)BankFeedRuleCriteriaMatch.RangeOf)
            {
                args.Result.Code = ValidationCodes.BankRuleConditionCriteriaMatchWichCriteriaAmountIsNotRangeOf;
                return false;
            }

            return true;
        }

        public static bool IsCriteriaFieldValid(object businessObject, BusinessRuleArgs args)
        {
            var entity = (IBankFeedRuleCondition)businessObject;

            // Passes only if CriteriaField equals the integer value of a defined
            // BankFeedRuleCriteriaField member. Cast<int> relies on the enum having int as its
            // underlying type.
            if (Enum.GetValues(typeof(BankFeedRuleCriteriaField)).Cast<int>().All(a => a != entity.CriteriaField))
            {
                args.Result.Code = ValidationCodes.BankRuleConditionCriteriaFieldIsNotValid;
                return false;
            }

            return true;
        }
    }
}
