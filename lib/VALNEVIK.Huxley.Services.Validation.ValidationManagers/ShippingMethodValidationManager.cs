/*
 * Loads the rules of ShippingMethodRuleCollection into a ValidationManager for IShippingMethod on
 * construction. The attribute's interface matches the generic argument and both must stay the
 * same.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of ShippingMethodRuleCollection on IShippingMethod.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IShippingMethod))]
    public class ShippingMethodValidationManager : ValidationManager<IShippingMethod>
    {
        /// <summary>
        /// The company file is passed unchanged to the base constructor, which runs first.
        /// </summary>
        public ShippingMethodValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Rules come from a collection built fresh for this instance, added once the base is
            // set up.
            AddBusinessRules(new ShippingMethodRuleCollection().Rules);
        }
    }
}
