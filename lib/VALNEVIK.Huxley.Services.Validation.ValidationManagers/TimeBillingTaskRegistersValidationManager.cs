/*
 * Loads the rules of TimeBillingTaskRegistersRuleCollection into a ValidationManager for
 * ITimeBillingTaskRegisters on construction. The attribute's interface matches the generic
 * argument, and both must change together.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.TimeBilling;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of TimeBillingTaskRegistersRuleCollection on ITimeBillingTaskRegisters.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ITimeBillingTaskRegisters))]
    public class TimeBillingTaskRegistersValidationManager : ValidationManager<ITimeBillingTaskRegisters>
    {
        /// <summary>
        /// Only the base constructor receives the company file, and it completes before this body.
        /// </summary>
        public TimeBillingTaskRegistersValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each manager creates its own rule collection; only its Rules reach the base and the
            // collection is not stored.
            AddBusinessRules(new TimeBillingTaskRegistersRuleCollection().Rules);
        }
    }
}
