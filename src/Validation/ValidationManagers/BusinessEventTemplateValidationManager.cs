/*
 * Validation manager for IBusinessEventTemplate that takes its business rules from a
 * BusinessEventTemplateRuleCollection built during construction.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    [RegisterHuxleyValidationManager(typeof(IBusinessEventTemplate))]
    public class BusinessEventTemplateValidationManager : ValidationManager<IBusinessEventTemplate>
    {
        /// <summary>
        /// Invoked reflectively with the company file; no other setup happens after the rules are
        /// added.
        /// </summary>
        public BusinessEventTemplateValidationManager(ICompanyFile companyFile) : base(companyFile)
        {
            var ruleCollection = new BusinessEventTemplateRuleCollection();
            this.AddBusinessRules(ruleCollection.Rules);
        }
    }
}
