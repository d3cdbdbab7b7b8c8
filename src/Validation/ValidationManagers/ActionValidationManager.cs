/*
 * Validation manager for IAction; the RegisterHuxleyValidationManager attribute names that type,
 * and ActionRuleCollection supplies the business rules.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    [RegisterHuxleyValidationManager(typeof(IAction))]
    public class ActionValidationManager : ValidationManager<IAction>
    {
        /// <summary>
        /// The rules are added during construction, so they are in place as soon as the instance
        /// exists.
        /// </summary>
        public ActionValidationManager(ICompanyFile companyFile) : base(companyFile)
        {
            var ruleCollection = new ActionRuleCollection();
            this.AddBusinessRules(ruleCollection.Rules);
        }
    }
}
