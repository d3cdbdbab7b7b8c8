/*
 * Validates IActivityTransaction objects, tagged for that type by RegisterHuxleyValidationManager,
 * using rules from a new ActivityTransactionRuleCollection.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.TimeBilling;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    [RegisterHuxleyValidationManager(typeof(IActivityTransaction))]
    public class ActivityTransactionValidationManager : ValidationManager<IActivityTransaction>
    {
        /// <summary>
        /// The factory invokes this through reflection; the rule collection is used only to hand
        /// its Rules to AddBusinessRules.
        /// </summary>
        public ActivityTransactionValidationManager(ICompanyFile companyFile) : base(companyFile)
        {
            var ruleCollection = new ActivityTransactionRuleCollection();
            this.AddBusinessRules(ruleCollection.Rules);
        }
    }
}
