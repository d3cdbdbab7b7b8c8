/*
 * Validation manager for ICategoryCache; its constructor passes the rules of a new
 * CategoryCacheRuleCollection to AddBusinessRules.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    [RegisterHuxleyValidationManager(typeof(ICategoryCache))]
    public class CategoryCacheValidationManager : ValidationManager<ICategoryCache>
    {
        /// <summary>
        /// Takes one ICompanyFile parameter, matching what the factory invokes for every registered
        /// type other than the payroll settings manager.
        /// </summary>
        public CategoryCacheValidationManager(ICompanyFile companyFile) : base(companyFile)
        {
            var ruleCollection = new CategoryCacheRuleCollection();
            this.AddBusinessRules(ruleCollection.Rules);
        }
    }
}
