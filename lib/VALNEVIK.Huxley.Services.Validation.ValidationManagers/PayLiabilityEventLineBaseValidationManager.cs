/*
 * Validates IPayLiabilityEventLineBase by pairing the base ValidationManager with a single rule
 * collection added when the manager is built. The attribute argument mirrors the generic type
 * argument, so changing one means changing the other.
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
    /// Runs the rules of PayLiabilityEventLineBaseRuleCollection on IPayLiabilityEventLineBase.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPayLiabilityEventLineBase))]
    public class PayLiabilityEventLineBaseValidationManager : ValidationManager<IPayLiabilityEventLineBase>
    {
        /// <summary>
        /// The base constructor receives the company file first, so it is set up before any rule is
        /// added.
        /// </summary>
        public PayLiabilityEventLineBaseValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // The collection is created with no arguments, so its rule set is the same for every
            // company file.
            AddBusinessRules(new PayLiabilityEventLineBaseRuleCollection().Rules);
        }
    }
}
