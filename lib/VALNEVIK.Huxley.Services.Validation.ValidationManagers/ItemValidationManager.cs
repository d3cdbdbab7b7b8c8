/*
 * Validates items, with the one difference that the rule collection is given the company file when
 * it is built.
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
    /// Runs the rules of ItemRuleCollection on IItem.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IItem))]
    public class ItemValidationManager : ValidationManager<IItem>
    {
        /// <summary>
        /// companyFile is used twice: first by the base constructor, then by the rule collection in
        /// the body.
        /// </summary>
        public ItemValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Unlike the parameterless collections used by the other managers here,
            // ItemRuleCollection receives the same companyFile passed to the base, so a manager
            // built for a different company file gets a separately built set of rules.
            AddBusinessRules(new ItemRuleCollection(companyFile).Rules);
        }
    }
}
