/*
 * Validation of IPaymentSummaryCompanyDetails comes from the inherited ValidationManager and the
 * rules of one collection added in the constructor. The attribute and generic argument name the
 * same interface.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of PaymentSummaryCompanyDetailsRuleCollection on IPaymentSummaryCompanyDetails.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPaymentSummaryCompanyDetails))]
    public class PaymentSummaryCompanyDetailsValidationManager : ValidationManager<IPaymentSummaryCompanyDetails>
    {
        /// <summary>
        /// The company file is handed unchanged to the base constructor before this body runs.
        /// </summary>
        public PaymentSummaryCompanyDetailsValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each instance creates its own collection; only its Rules are added, in a single
            // call.
            AddBusinessRules(new PaymentSummaryCompanyDetailsRuleCollection().Rules);
        }
    }
}
