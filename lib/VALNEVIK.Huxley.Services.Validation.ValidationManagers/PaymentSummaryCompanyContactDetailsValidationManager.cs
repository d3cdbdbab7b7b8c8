/*
 * IPaymentSummaryCompanyContactDetails is validated by the base ValidationManager using one rule
 * collection loaded at construction. The attribute's type repeats the generic argument, and the
 * two must stay the same.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of PaymentSummaryCompanyContactDetailsRuleCollection on IPaymentSummaryCompanyContactDetails.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPaymentSummaryCompanyContactDetails))]
    public class PaymentSummaryCompanyContactDetailsValidationManager : ValidationManager<IPaymentSummaryCompanyContactDetails>
    {
        /// <summary>
        /// Takes only the company file and passes it to the base class, whose constructor runs
        /// first.
        /// </summary>
        public PaymentSummaryCompanyContactDetailsValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // The collection is built with no arguments, so the loaded rules are the same for any
            // company file.
            AddBusinessRules(new PaymentSummaryCompanyContactDetailsRuleCollection().Rules);
        }
    }
}
