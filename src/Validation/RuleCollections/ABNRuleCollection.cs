/*
 * Defines the server-side checks for an IABN value: its Number and its Branch are each tested by a
 * regular-expression match rule. A failure on either one is reported as an Error.
 */
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.ValidationFramework;
    using VALNEVIK.Huxley.API.ValueObjects;
    using API = VALNEVIK.Huxley.API;

    public class ABNRuleCollection : RuleCollection<IABN>
    {
        private const string PROPERTY_NUMBER = "Number";
        private const string PROPERTY_BRANCH = "Branch";

        public ABNRuleCollection()
            : base()
        {
            // Unlike most rules in these collections, these two carry a ValidationCodes value. A
            // caller can therefore tell a bad number (ABNNotValid) from a bad branch
            // (ABNBranchIsInvalid) by code, not by message text.
            base.Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_NUMBER, "Number should be in XX XXX XXX XXX format.", VALNEVIK.Huxley.API.Core.Validation.RuleType.ServerOnly, ValidationCodes.ABNNotValid));
            base.Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, VALNEVIK.Huxley.API.Core.Validation.Severity.Error, PROPERTY_BRANCH, "Branch format is invalid.", VALNEVIK.Huxley.API.Core.Validation.RuleType.ServerOnly, ValidationCodes.ABNBranchIsInvalid));
        }
    }
}
