/*
 * Declares the activity transaction rule collection; its empty constructor adds no rules to the
 * inherited list.
 */
using VALNEVIK.Huxley.API.Entities.TimeBilling;
using VALNEVIK.Huxley.Services.Validation.Core;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class ActivityTransactionRuleCollection : RuleCollection<IActivityTransaction>
    {
        public ActivityTransactionRuleCollection()
        {
        }
    }
}
