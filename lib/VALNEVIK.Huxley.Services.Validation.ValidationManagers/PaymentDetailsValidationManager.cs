/*
 * Validation for the IPaymentDetails value object is the base ValidationManager with rules from
 * one collection added in the constructor. The attribute's interface matches the generic argument,
 * and they should be edited together.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of PaymentDetailsRuleCollection on IPaymentDetails.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPaymentDetails))]
    public class PaymentDetailsValidationManager : ValidationManager<IPaymentDetails>
    {
        /// <summary>
        /// The company file is forwarded to the base constructor, which finishes before rules are
        /// added.
        /// </summary>
        public PaymentDetailsValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A new collection per manager provides the rules; the collection object is not
            // stored.
            AddBusinessRules(new PaymentDetailsRuleCollection().Rules);
        }
    }
}
