/*
 * Loads the rules of TagRuleCollection into a ValidationManager for ITag when constructed. The
 * attribute and the generic argument name the same interface and must change together.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of TagRuleCollection on ITag.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ITag))]
    public class TagValidationManager : ValidationManager<ITag>
    {
        /// <summary>
        /// The company file is passed unchanged to the base constructor, which runs first.
        /// </summary>
        public TagValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each instance builds its own rule collection; only its Rules are added and the
            // collection is not stored.
            AddBusinessRules(new TagRuleCollection().Rules);
        }
    }
}
