/*
 * Loads the rules of ShippingRuleCollection into a ValidationManager for IShipping when
 * constructed. The attribute and the generic argument name the same interface and change together.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of ShippingRuleCollection on IShipping.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IShipping))]
    public class ShippingValidationManager : ValidationManager<IShipping>
    {
        /// <summary>
        /// The company file goes only to the base constructor.
        /// </summary>
        public ShippingValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A new collection is created per manager, and only its Rules are passed on.
            AddBusinessRules(new ShippingRuleCollection().Rules);
        }
    }
}
