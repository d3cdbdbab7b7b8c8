/*
 * Loads the rules of SuperannuationFundRuleCollection into a ValidationManager for
 * ISuperannuationFund when constructed. The attribute's type equals the generic argument, so keep
 * both in step.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SuperannuationFundRuleCollection on ISuperannuationFund.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISuperannuationFund))]
    public class SuperannuationFundValidationManager : ValidationManager<ISuperannuationFund>
    {
        /// <summary>
        /// The company file goes only to the base constructor.
        /// </summary>
        public SuperannuationFundValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Rules come from a collection created fresh for this instance, added after the base
            // is set up.
            AddBusinessRules(new SuperannuationFundRuleCollection().Rules);
        }
    }
}
