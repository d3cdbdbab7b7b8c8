/*
 * Validates IActivitySlipTransaction objects with the rules of an
 * ActivitySlipTransactionRuleCollection, which are attached in the constructor.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.TimeBilling;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    [RegisterHuxleyValidationManager(typeof(IActivitySlipTransaction))]
    public class ActivitySlipTransactionValidationManager : ValidationManager<IActivitySlipTransaction>
    {
        /// <summary>
        /// The company file passes straight to the base ValidationManager before the rules are
        /// added, because C# runs the base constructor first.
        /// </summary>
        public ActivitySlipTransactionValidationManager(ICompanyFile companyFile) : base(companyFile)
        {
            var ruleCollection = new ActivitySlipTransactionRuleCollection();
            this.AddBusinessRules(ruleCollection.Rules);
        }
    }
}
