/*
 * Loads one rule collection into the base ValidationManager for
 * IPaymentSummaryProviderContactDetails; the class adds no other members. The interface in the
 * attribute must equal the generic argument.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of PaymentSummaryProviderContactDetailsRuleCollection on IPaymentSummaryProviderContactDetails.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPaymentSummaryProviderContactDetails))]
    public class PaymentSummaryProviderContactDetailsValidationManager : ValidationManager<IPaymentSummaryProviderContactDetails>
    {
        /// <summary>
        /// Needs only a company file, which is passed straight through to the base class.
        /// </summary>
        public PaymentSummaryProviderContactDetailsValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A new, parameterless collection supplies the rules, so every manager of this type
            // validates against the same set.
            AddBusinessRules(new PaymentSummaryProviderContactDetailsRuleCollection().Rules);
        }
    }
}
