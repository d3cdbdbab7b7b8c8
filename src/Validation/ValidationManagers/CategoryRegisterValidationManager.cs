/*
 * Validation manager for ICategoryRegister that loads rules from a fresh
 * CategoryRegisterRuleCollection when constructed.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    [RegisterHuxleyValidationManager(typeof(ICategoryRegister))]
    public class CategoryRegisterValidationManager : ValidationManager<ICategoryRegister>
    {
        /// <summary>
        /// Keeping this signature is required for ValidationManagerDictionary.Add to accept the
        /// type.
        /// </summary>
        public CategoryRegisterValidationManager(ICompanyFile companyFile) : base(companyFile)
        {
            var ruleCollection = new CategoryRegisterRuleCollection();
            this.AddBusinessRules(ruleCollection.Rules);
        }
    }
}
