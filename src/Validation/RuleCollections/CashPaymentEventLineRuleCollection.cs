/*
 * Declares the validation rules for cash payment event lines.
 * TaxableLineValidation.ValidationPurchaseTaxCodeType checks TaxCodeId and reports an error with
 * the TaxTypesIncompatible code. A decimal precision check covers Amount.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class CashPaymentEventLineRuleCollection : RuleCollection<ICashPaymentEventLineBase>
    {
        /// <summary>
        /// These property names are plain string literals, so renaming TaxCodeId or Amount on the
        /// line type is not picked up here.
        /// </summary>
        private const string PROPERTY_TAXCODEID = "TaxCodeId";
        private const string PROPERTY_AMOUNT = "Amount";

        public CashPaymentEventLineRuleCollection()
        {
            Add(new BusinessRule(TaxableLineValidation.ValidationPurchaseTaxCodeType, Severity.Error, PROPERTY_TAXCODEID,
                "TaxCodeId should not be LCT type.",
                VALNEVIK.Huxley.API.Core.Validation.RuleType.Error, ValidationCodes.TaxTypesIncompatible));
            
            // Unlike the tax code rule, this one passes no rule type or validation code, only
            // severity, property and message.
            Add(new BusinessRule(CommonBusinessRules.DecimalPrecision, Severity.Error, PROPERTY_AMOUNT, "Amount decimal precision is incorrect."));
        }
    }
}
