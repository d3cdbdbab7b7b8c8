/*
 * Attaches three Error-severity checks to the supplier payment Email property: format by regular
 * expression, a length cap, and presence through HasRemittanceEmail. Each failure carries its own
 * message, so one bad address can report more than one problem.
 */
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;
    using VALNEVIK.Huxley.ValidationFramework;

    /// <summary>
    /// Business rules specific to the <see cref="ISupplierPaymentDetails"/> entity type.
    /// </summary>
    public class SupplierPaymentDetailsRuleCollection : RuleCollection<ISupplierPaymentDetails>
    {
        private const string PROPERTY_EMAIL = "Email";

        /// <summary>
        /// Initializes a new instance of the <see cref="SupplierPaymentDetailsRuleCollection"/> class.
        /// </summary>
        public SupplierPaymentDetailsRuleCollection()
        {
            this.Add(new BusinessRule(new BusinessRuleHandler(CommonBusinessRules.RegularExpressionMatch), Severity.Error, PROPERTY_EMAIL, "Email format is invalid.", RuleType.Validation));
            // The 76-character limit is stated only in this message and is not passed to the
            // handler here, so the two must be kept in step by hand.
            this.Add(new BusinessRule(new BusinessRuleHandler(CommonBusinessRules.StringMaxLength), Severity.Error, PROPERTY_EMAIL, "Email should not have more than 76 characters.", RuleType.Validation));
            this.Add(new BusinessRule(new BusinessRuleHandler(SupplierPaymentDetailsValidation.HasRemittanceEmail), Severity.Error, PROPERTY_EMAIL, "Email is required.", RuleType.Validation));
        }
    }
}
