/*
 * Declares the validation rules for cash receipt event line templates. It uses
 * FinanceTaxCodeLineValidation.ValidationTaxCodeType rather than the taxable-line check. That
 * failure is reported on TaxCodeId with the TaxTypesIncompatible code. A decimal precision check
 * covers Amount.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class CashReceiptEventLineTemplateRuleCollection : RuleCollection<ICashReceiptEventLineTemplateBase>
    {
        /// <summary>
        /// Literal property names, kept in step with the template's TaxCodeId and Amount properties
        /// by hand.
        /// </summary>
        private const string PROPERTY_TAXCODEID = "TaxCodeId";
        private const string PROPERTY_AMOUNT = "Amount";

        public CashReceiptEventLineTemplateRuleCollection()
        {
            Add(new BusinessRule(FinanceTaxCodeLineValidation.ValidationTaxCodeType, Severity.Error, PROPERTY_TAXCODEID,
                "Import Duty and Input taxed are invalid tax types for deposits.",
                VALNEVIK.Huxley.API.Core.Validation.RuleType.Error, ValidationCodes.TaxTypesIncompatible));

            // Carries only severity, property and message, with no rule type or validation code.
            Add(new BusinessRule(CommonBusinessRules.DecimalPrecision, Severity.Error, PROPERTY_AMOUNT, "Amount decimal precision is incorrect."));
        }
    }
}
