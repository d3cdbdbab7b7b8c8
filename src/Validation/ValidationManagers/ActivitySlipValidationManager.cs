/*
 * Validation manager for IActivitySlip, built by the factory with a company file and filled with
 * ActivitySlipRuleCollection rules.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.TimeBilling;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    [RegisterHuxleyValidationManager(typeof(IActivitySlip))]
    public class ActivitySlipValidationManager : ValidationManager<IActivitySlip>
    {
        /// <summary>
        /// Each instance builds its own ActivitySlipRuleCollection rather than sharing one.
        /// </summary>
        public ActivitySlipValidationManager(ICompanyFile companyFile) : base(companyFile)
        {
            var ruleCollection = new ActivitySlipRuleCollection();
            this.AddBusinessRules(ruleCollection.Rules);
        }
    }
}
