/*
 * Validates item auto-build entities, the parent of the auto-build lines handled by their own
 * manager, by loading one rule collection at construction.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of ItemAutoBuildRuleCollection on IItemAutoBuild.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IItemAutoBuild))]
    public class ItemAutoBuildValidationManager : ValidationManager<IItemAutoBuild>
    {
        /// <summary>
        /// The base constructor receives companyFile unchanged and completes first.
        /// </summary>
        public ItemAutoBuildValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A fresh parameterless rule collection supplies the rules for each instance, and it
            // is not stored after use.
            AddBusinessRules(new ItemAutoBuildRuleCollection().Rules);
        }
    }
}
