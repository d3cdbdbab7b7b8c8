/*
 * Validates item activity entities by adding one rule collection's rules when an instance is
 * constructed.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of ItemActivityRuleCollection on IItemActivity.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IItemActivity))]
    public class ItemActivityValidationManager : ValidationManager<IItemActivity>
    {
        /// <summary>
        /// Passes companyFile to the base constructor, which C# runs first.
        /// </summary>
        public ItemActivityValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // The rule collection is built without the company file, so its rules cannot depend on
            // it.
            AddBusinessRules(new ItemActivityRuleCollection().Rules);
        }
    }
}
