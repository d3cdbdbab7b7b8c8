/*
 * Builds the validation rules for IBuyingSellingDetails: string length, decimal and double range,
 * decimal precision, and id validity checks. All are Error severity, and each is keyed to a
 * property name constant. The generic CommonBusinessRules checks take no limits in these calls, so
 * the figures quoted in the messages are not set here and must be kept in step by hand.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.ServiceLayer.ValidationRuleSeverityConfiguration;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class BuyingSellingDetailsRuleCollection : RuleCollection<IBuyingSellingDetails>
    {
        private const string PROPERTY_MEMO = "Memo";
        private const string PROPERTY_SHIPPING_METHOD_ID = "ShippingMethodId";
        private const string PROPERTY_BILLING_RATE = "BillingRate";
        private const string PROPERTY_CREDIT_LIMIT = "CreditLimit";
        private const string PROPERTY_TAX_ID_NUMBER = "TaxIdNumber";
        private const string PROPERTY_TAX_CODE_ID = "TaxCodeId";
        private const string PROPERTY_FREIGHT_TAX_CODE_ID = "FreightTaxCodeId";
        private const string PROPERTY_VOLUME_DISCOUNT_RATE = "VolumeDiscountRate";

        public BuyingSellingDetailsRuleCollection()
        {
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_MEMO, "Memo should not have more than 255 characters."));
            Add(new BusinessRule(BuyingSellingDetailsValidation.ShippingMethodIdIsValid, Severity.Error, PROPERTY_SHIPPING_METHOD_ID, "CustomerSellingDetails must have a valid ShippingMethodId."));
            // This rule alone also passes a rule type, the validation code
            // SD_BillingRateNegativeInInvoices and a false flag to BusinessRule.
            Add(new BusinessRule(CommonBusinessRules.DecimalMinValue, Severity.Error, PROPERTY_BILLING_RATE, "BillingRate should not be less than 0.", RuleType.Normal, ValidationCodes.SD_BillingRateNegativeInInvoices, false));
            // BillingRate gets both a lower bound and a precision check; by the messages, a value
            // such as -1.5 fails the rule above.
            Add(new BusinessRule(CommonBusinessRules.DecimalPrecision, Severity.Error, PROPERTY_BILLING_RATE, "BillingRate precision is 6."));
            Add(new BusinessRule(CommonBusinessRules.DecimalMaxValue, Severity.Error, PROPERTY_CREDIT_LIMIT, "CreditLimit should not be more than 9,999,999.99."));
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_TAX_ID_NUMBER, "TaxIdNumber should not have more than 19 characters."));
            Add(new BusinessRule(BuyingSellingDetailsValidation.TaxCodeIdIsValid, Severity.Error, PROPERTY_TAX_CODE_ID, "CustomerSellingDetails must have a valid TaxCodeId."));
            Add(new BusinessRule(BuyingSellingDetailsValidation.FreightTaxCodeIdIsValid, Severity.Error, PROPERTY_FREIGHT_TAX_CODE_ID, "CustomerSellingDetails must have a valid FreightTaxCodeId."));
            // VolumeDiscountRate is a double, so it uses the Double variants. The two messages
            // bound it to 0 through 99.99, so 100 would fail the second rule.
            Add(new BusinessRule(CommonBusinessRules.DoubleMinValue, Severity.Error, PROPERTY_VOLUME_DISCOUNT_RATE, "VolumeDiscountRate should not be less than 0."));
            Add(new BusinessRule(CommonBusinessRules.DoubleMaxValue, Severity.Error, PROPERTY_VOLUME_DISCOUNT_RATE, "VolumeDiscountRate should not be more than 99.99."));
        }
    }
}
