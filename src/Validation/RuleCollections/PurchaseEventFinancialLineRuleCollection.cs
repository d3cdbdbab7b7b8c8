/*
 * Builds the fixed set of invariant rules for a purchase-event financial line: a warning about the
 * account type, an error on the tax code's type and an error on the amount's decimal precision.
 * Each BusinessRule pairs a validation method group with a severity, the property name the result
 * is reported against and a message. The first two rules also carry a validation code.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Services.Validation.Resources;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ValidationFramework.CommonRules;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class PurchaseEventFinancialLineRuleCollection : RuleCollection<IPurchaseEventFinancialLine>
    {
        /// <summary>
        /// The property names are plain strings, so renaming a property on
        /// IPurchaseEventFinancialLine is not caught by the compiler and these values must be
        /// changed by hand.
        /// </summary>
        private const string PROPERTY_ACCOUNT_ID = "AccountId";
        private const string PROPERTY_TAX_CODE_ID = "TaxCodeId";
        private const string PROPERTY_AMOUNT = "Amount";

        public PurchaseEventFinancialLineRuleCollection()
        {
            // Warning severity lets an unusual account be reported without raising an error.
            Add(new BusinessRule(FinanceLineValidation.ValidationNonItemLinePurchaseAccountTypeWarning,
                Severity.Warning,
                PROPERTY_ACCOUNT_ID,
                "The account is usually an expense or cost account.",
                RuleType.Invariant,
                ValidationCodeWarning.NonItemLinePurchaseAccountTypeIsNotExpenseOrCostOfSales));

            // The tax-code check is an Error, unlike the account-type warning above.
            Add(new BusinessRule(TaxableLineValidation.ValidationPurchaseTaxCodeType,
            Severity.Error,
            PROPERTY_TAX_CODE_ID,
            "TaxCodeId should not be LCT type.",
            RuleType.Invariant,
            ValidationCodes.PurchaseTaxCodeTypeIsLCT));

            // No validation code is passed to this rule, unlike the two rules above.
            Add(new BusinessRule(CommonBusinessRules.DecimalPrecision,
            Severity.Error,
            PROPERTY_AMOUNT,
            "The amount field has incorrect decimal precission",
            RuleType.Invariant));
        }
    }
}
