/*
 * Declares the validation rules for cash receipt event lines.
 * TaxableLineValidation.ValidationTaxCodeType checks TaxCodeId and reports an error with the
 * TaxTypesIncompatible code. A decimal precision check covers Amount.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.BusinessLayer;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class CashReceiptEventLineRuleCollection : RuleCollection<ICashReceiptEventLineBase>
    {
        /// <summary>
        /// Plain string literals, so renaming TaxCodeId or Amount on the line type would not update
        /// the property these rules are reported against.
        /// </summary>
        private const string PROPERTY_TAXCODEID = "TaxCodeId";
        private const string PROPERTY_AMOUNT = "Amount";

        public CashReceiptEventLineRuleCollection()
        {
            Add(new BusinessRule(TaxableLineValidation.ValidationTaxCodeType, Severity.Error, PROPERTY_TAXCODEID,
                "Import Duty and Input taxed are invalid tax types for deposits.",
                VALNEVIK.Huxley.API.Core.Validation.RuleType.Error, ValidationCodes.TaxTypesIncompatible));

            // This rule passes no rule type or validation code, unlike the tax code rule above.
            Add(new BusinessRule(CommonBusinessRules.DecimalPrecision, Severity.Error, PROPERTY_AMOUNT, "Amount Decimal Precision is incorrect"));
        }
    }
}
