/*
 * A manager for IPaymentSummarySession that only loads one rule collection into the base
 * ValidationManager. The attribute's interface repeats the generic argument.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of PaymentSummarySessionRuleCollection on IPaymentSummarySession.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPaymentSummarySession))]
    public class PaymentSummarySessionValidationManager : ValidationManager<IPaymentSummarySession>
    {
        /// <summary>
        /// Only the company file is taken; it goes to the base constructor.
        /// </summary>
        public PaymentSummarySessionValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A new collection per instance provides the rules, added once before construction
            // ends.
            AddBusinessRules(new PaymentSummarySessionRuleCollection().Rules);
        }
    }
}
