/*
 * IPriceLevel is validated by the inherited ValidationManager using rules from one collection
 * added at construction. The interface given to the attribute is the generic argument too, and
 * they must agree.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of PriceLevelRuleCollection on IPriceLevel.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPriceLevel))]
    public class PriceLevelValidationManager : ValidationManager<IPriceLevel>
    {
        /// <summary>
        /// The company file is handed straight to the base class before the body runs.
        /// </summary>
        public PriceLevelValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Rules come from a new parameterless collection, so every instance loads the same
            // set; the collection object is not kept.
            AddBusinessRules(new PriceLevelRuleCollection().Rules);
        }
    }
}
