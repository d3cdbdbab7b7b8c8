/*
 * Registers the two validation rules for cash payment line templates. A tax-code-type check from
 * CashPaymentEventLineTemplateValidation applies to TaxCodeId, and the shared decimal-precision
 * check applies to Amount. Both are Errors of type ACCOUNT_RIGHT.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class CashPaymentEventLineTemplateRuleCollection : RuleCollection<ICashPaymentEventLineTemplateBase>
    {
        private const string PROPERTY_LINE_TAXCODEID = "TaxCodeId";
        private const string PROPERTY_AMOUNT = "Amount";

        public CashPaymentEventLineTemplateRuleCollection()
        {
            Add(new BusinessRule(CashPaymentEventLineTemplateValidation.ValidationTaxCodeType, Huxley.API.Core.Validation.Severity.Error, PROPERTY_LINE_TAXCODEID, "Invalid Tax Code Type.", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));
            // No precision is passed to DecimalPrecision here, so the allowed number of decimal
            // places is not set in this collection.
            Add(new BusinessRule(CommonBusinessRules.DecimalPrecision, Huxley.API.Core.Validation.Severity.Error, PROPERTY_AMOUNT, "Amount decimal precision is incorrect.", Huxley.API.Core.Validation.RuleType.ACCOUNT_RIGHT));
        }
    }
}
