/*
 * Validates IPayLiabilityEvent with rules taken from one rule collection and loaded at
 * construction. The attribute type repeats the generic argument and must match it.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of PayLiabilityEventRuleCollection on IPayLiabilityEvent.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPayLiabilityEvent))]
    public class PayLiabilityEventValidationManager : ValidationManager<IPayLiabilityEvent>
    {
        /// <summary>
        /// The company file passes straight through to the base constructor.
        /// </summary>
        public PayLiabilityEventValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each manager gets its own collection object; its Rules are added in one call before
            // the constructor returns.
            AddBusinessRules(new PayLiabilityEventRuleCollection().Rules);
        }
    }
}
