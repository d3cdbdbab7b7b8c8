/*
 * Validates item history lines; the registered interface matches the generic argument, and the
 * rules are added only when an instance is constructed.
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
    /// Runs the rules of ItemHistoryLineRuleCollection on IItemHistoryLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IItemHistoryLine))]
    public class ItemHistoryLineValidationManager : ValidationManager<IItemHistoryLine>
    {
        /// <summary>
        /// companyFile goes to the base, whose constructor runs before this body.
        /// </summary>
        public ItemHistoryLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A new ItemHistoryLineRuleCollection is made per manager without the company file,
            // and its object is dropped once its Rules are passed on.
            AddBusinessRules(new ItemHistoryLineRuleCollection().Rules);
        }
    }
}
