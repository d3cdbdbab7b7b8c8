/*
 * Validation manager for IActivity whose constructor registers the rules of a fresh
 * ActivityRuleCollection with the base manager.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.TimeBilling;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    [RegisterHuxleyValidationManager(typeof(IActivity))]
    public class ActivityValidationManager : ValidationManager<IActivity>
    {
        /// <summary>
        /// Takes only the company file, which it hands to the base constructor.
        /// </summary>
        public ActivityValidationManager(ICompanyFile companyFile) : base(companyFile)
        {
            var ruleCollection = new ActivityRuleCollection();
            this.AddBusinessRules(ruleCollection.Rules);
        }
    }
}
