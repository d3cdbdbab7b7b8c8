/*
 * Builds the set of business rules checked against ISupplierBuyingDetails. The constructor adds
 * one BusinessRule per check, each pairing a handler with a severity, the property name it reports
 * against, a message and a rule type. Several checks share a property, so CostPerHour alone
 * carries a lower bound, an upper bound and a precision rule.
 */
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.ValidationFramework;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;
    using VALNEVIK.Huxley.ValidationFramework;

    /// <summary>
    /// Business rules specific to the <see cref="ISupplierBuyingDetails"/> entity type.
    /// </summary>
    public class SupplierBuyingDetailsRuleCollection : RuleCollection<ISupplierBuyingDetails>
    {
        // Property names.
        private const string PROPERTY_PURCHASE_COMMENT_ID = "PurchaseCommentId";
        /// <summary>
        /// The property names are plain strings, so each must match the entity's property name
        /// exactly, and the compiler will not catch a mismatch after a rename.
        /// </summary>
        private const string PROPERTY_COST_PER_HOUR = "CostPerHour";
        private const string PROPERTY_TAX_CODE_ID = "TaxCodeId";
        private const string PROPERTY_FREIGHT_TAX_CODE_ID = "FreightTaxCodeId";
        private const string PROPERTY_TAX_ID_NUMBER = "TaxIdNumber";
        private const string PROPERTY_CREDIT_LIMIT = "CreditLimit";
        private const string PROPERTY_BILLING_RATE = "BillingRate";

        /// <summary>
        /// Initializes a new instance of the <see cref="SupplierBuyingDetailsRuleCollection"/> class.
        /// </summary>
        public SupplierBuyingDetailsRuleCollection()
        {
            this.Add(new BusinessRule(new BusinessRuleHandler(SupplierBuyingDetailsValidation.PurchaseCommentIdIsValid), Severity.Error, PROPERTY_PURCHASE_COMMENT_ID, "SupplierBuyingDetails must have a valid PurchaseCommentId.", RuleType.Validation));
            // This rule and the next also pass a validation code and a false flag, unlike most
            // rules here. The bounds 0 and 99,999,999.99 appear only in the messages, so editing a
            // message does not change the check.
            this.Add(new BusinessRule(new BusinessRuleHandler(CommonBusinessRules.DecimalMinValue), Severity.Error, PROPERTY_COST_PER_HOUR, "CostPerHour should not be less than 0.", RuleType.Validation, ValidationCodes.NumberLessThanMinValue, false));
            this.Add(new BusinessRule(new BusinessRuleHandler(CommonBusinessRules.DecimalMaxValue), Severity.Error, PROPERTY_COST_PER_HOUR, "CostPerHour should not be more than 99,999,999.99.", RuleType.Validation, ValidationCodes.NumberGreaterThanMaxValue, false));
            // The LCT checks are split between TaxCodeId and FreightTaxCodeId, each with its own
            // handler and message, so a failure points at the exact field.
            this.Add(new BusinessRule(new BusinessRuleHandler(SupplierBuyingDetailsValidation.TaxCodeIdNoLCT), Severity.Error, PROPERTY_TAX_CODE_ID, "SupplierBuyingDetails should not have LCT tax code type.", RuleType.Validation));
            this.Add(new BusinessRule(new BusinessRuleHandler(SupplierBuyingDetailsValidation.FreightTaxCodeIdNoLCT), Severity.Error, PROPERTY_FREIGHT_TAX_CODE_ID, "SupplierBuyingDetails should not have LCT freight tax code type.", RuleType.Validation));
            this.Add(new BusinessRule(new BusinessRuleHandler(CommonBusinessRules.RegularExpressionMatch), Severity.Error, PROPERTY_TAX_ID_NUMBER, "TaxIdNumber must be numeric (NZ Only)", RuleType.Validation));
            // The same DecimalPrecision handler serves three properties, and only the property
            // name and message differ between them.
            this.Add(new BusinessRule(new BusinessRuleHandler(CommonBusinessRules.DecimalPrecision), Severity.Error, PROPERTY_COST_PER_HOUR, "Cost per hour decimal precision is incorrect.", RuleType.Validation));
            this.Add(new BusinessRule(new BusinessRuleHandler(CommonBusinessRules.DecimalPrecision), Severity.Error, PROPERTY_CREDIT_LIMIT, "Credit limit decimal precision is incorrect.", RuleType.Validation));
            this.Add(new BusinessRule(new BusinessRuleHandler(CommonBusinessRules.DecimalPrecision), Severity.Error, PROPERTY_BILLING_RATE, "Billing rate decimal precision is incorrect.", RuleType.Validation));
        }
    }
}
