/*
 * Validates item auto-build lines; the attribute names the same interface as the generic base, and
 * rules are loaded only in the constructor.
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
    /// Runs the rules of ItemAutoBuildLineRuleCollection on IItemAutoBuildLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IItemAutoBuildLine))]
    public class ItemAutoBuildLineValidationManager : ValidationManager<IItemAutoBuildLine>
    {
        /// <summary>
        /// companyFile is handed to the base class before the body runs.
        /// </summary>
        public ItemAutoBuildLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each manager creates its own ItemAutoBuildLineRuleCollection with no arguments; only
            // its Rules are passed to AddBusinessRules, and the collection is not kept.
            AddBusinessRules(new ItemAutoBuildLineRuleCollection().Rules);
        }
    }
}
