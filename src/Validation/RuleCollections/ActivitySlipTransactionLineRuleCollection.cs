/*
 * Declares the rule collection for activity slip transaction lines; its empty constructor adds no
 * rules to the inherited list.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{

    public class ActivitySlipTransactionLineRuleCollection : RuleCollection<IActivitySlipTransactionLine>
    {
        public ActivitySlipTransactionLineRuleCollection()
        {
        }
    }
}
