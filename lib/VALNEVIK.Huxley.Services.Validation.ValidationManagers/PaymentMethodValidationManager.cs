/*
 * A manager for IPaymentMethod that only loads one rule collection into the inherited
 * ValidationManager. The attribute names the same interface as the generic argument.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of PaymentMethodRuleCollection on IPaymentMethod.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPaymentMethod))]
    public class PaymentMethodValidationManager : ValidationManager<IPaymentMethod>
    {
        /// <summary>
        /// The company file goes straight to the base constructor.
        /// </summary>
        public PaymentMethodValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Rules come from a freshly built collection and are added once, before the
            // constructor returns.
            AddBusinessRules(new PaymentMethodRuleCollection().Rules);
        }
    }
}
