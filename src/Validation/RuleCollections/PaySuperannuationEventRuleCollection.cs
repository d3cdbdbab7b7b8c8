/*
 * Builds the rules for a superannuation payment event: two rules on the nullable AccountId and one
 * on the Lines collection, all at error severity.
 */
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;
using System.Linq.Expressions;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class PaySuperannuationEventRuleCollection : RuleCollection<IPaySuperannuationEvent>
    {
        private static readonly string PROPERTY_ACCOUNTID = ObjectDescriber.GetName<IPaySuperannuationEvent, int?>(e => e.AccountId);
        private static readonly string PROPERTY_LINES = ObjectDescriber.GetName<IPaySuperannuationEvent, System.Collections.Generic.IList<IPaySuperannuationEventLine>>(e => e.Lines);

        public PaySuperannuationEventRuleCollection()
        {
            // Both account rules target AccountId with distinct messages, so the message shows
            // which condition was broken: a missing key or an account that is not a bank type.
            Add(new BusinessRule(CommonBusinessRules.ForeignKeyRequired,
                Severity.Error, PROPERTY_ACCOUNTID, "Account required", RuleType.Default));
            Add(new BusinessRule(PaySuperannuationEventValidation.AccountIsBankSubType,
                Severity.Error, PROPERTY_ACCOUNTID, "Account must be a bank type account.", RuleType.Default));

            // Reports on the Lines property, whose name is resolved from a lambda typed as an
            // IList of event lines.
            Add(new BusinessRule(PaySuperannuationEventValidation.HasLines,
                Severity.Error, PROPERTY_LINES, "Pay Superannuation Event must have lines.", RuleType.Default));
        }
    }
}
