/*
 * Validates IIBoxSuperannuationFund entities; the attribute argument matches the generic base
 * argument, and one rule collection is loaded at construction.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of IBoxSuperannuationFundRuleCollection on IIBoxSuperannuationFund.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IIBoxSuperannuationFund))]
    public class IBoxSuperannuationFundValidationManager : ValidationManager<IIBoxSuperannuationFund>
    {
        /// <summary>
        /// companyFile goes to the base class unchanged before any rules are added.
        /// </summary>
        public IBoxSuperannuationFundValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            AddBusinessRules(new IBoxSuperannuationFundRuleCollection().Rules);
        }
    }
}
