/*
 * Validates ICategoryBalance objects, tagged for that type, with rules from a
 * CategoryBalanceRuleCollection built for each instance.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    [RegisterHuxleyValidationManager(typeof (ICategoryBalance))]
    public class CategoryBalanceValidationManager : ValidationManager<ICategoryBalance>
    {
        /// <summary>
        /// Base construction with the company file runs before the rules are added.
        /// </summary>
        public CategoryBalanceValidationManager(ICompanyFile companyFile) : base(companyFile)
        {
            var ruleCollection = new CategoryBalanceRuleCollection();
            this.AddBusinessRules(ruleCollection.Rules);
        }
    }
}
