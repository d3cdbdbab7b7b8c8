/*
 * IPaymentSummaryProviderDetails is validated by the inherited ValidationManager using rules from
 * one collection added at construction. The attribute's type and the generic argument name the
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
    /// Runs the rules of PaymentSummaryProviderDetailsRuleCollection on IPaymentSummaryProviderDetails.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPaymentSummaryProviderDetails))]
    public class PaymentSummaryProviderDetailsValidationManager : ValidationManager<IPaymentSummaryProviderDetails>
    {
        /// <summary>
        /// The base constructor receives the company file and runs before the rules are added.
        /// </summary>
        public PaymentSummaryProviderDetailsValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Rules are taken from a freshly created collection; the collection object itself is
            // not kept.
            AddBusinessRules(new PaymentSummaryProviderDetailsRuleCollection().Rules);
        }
    }
}
