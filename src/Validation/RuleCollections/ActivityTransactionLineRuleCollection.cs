/*
 * Declares the activity transaction line rule collection; the empty constructor adds no rules of
 * its own.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{

    public class ActivityTransactionLineRuleCollection : RuleCollection<IActivityTransactionLine>
    {
        public ActivityTransactionLineRuleCollection()
        {
        }
    }
}
