/*
 * Validates item images by loading a single rule collection at construction, under the same
 * interface used as the generic argument.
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
    /// Runs the rules of ItemImageRuleCollection on IItemImage.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IItemImage))]
    public class ItemImageValidationManager : ValidationManager<IItemImage>
    {
        /// <summary>
        /// Passes companyFile unchanged to the base class.
        /// </summary>
        public ItemImageValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each instance builds a fresh parameterless ItemImageRuleCollection, and only its
            // Rules reach AddBusinessRules; the collection object itself is not stored.
            AddBusinessRules(new ItemImageRuleCollection().Rules);
        }
    }
}
