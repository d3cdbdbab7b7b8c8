/*
 * Builds three invariant rules for a purchase-order financial line: an account-type warning, an
 * error on the tax code's type and an error on the amount's decimal precision. It mirrors the
 * purchase-event financial line, but its validation codes carry a PurchaseOrder prefix so results
 * can be told apart.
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
    public class PurchaseOrderFinancialLineRuleCollection : RuleCollection<IPurchaseOrderFinancialLine>
    {
        /// <summary>
        /// The property names are strings matched against IPurchaseOrderFinancialLine; a rename is
        /// not caught by the compiler.
        /// </summary>
        private const string PROPERTY_ACCOUNT_ID = "AccountId";
        private const string PROPERTY_TAX_CODE_ID = "TaxCodeId";
        private const string PROPERTY_AMOUNT = "Amount";

        public PurchaseOrderFinancialLineRuleCollection()
        {
            // The account-type method is shared with the purchase-event financial line; only the
            // code differs.
            Add(new BusinessRule(FinanceLineValidation.ValidationNonItemLinePurchaseAccountTypeWarning,
                Severity.Warning,
                PROPERTY_ACCOUNT_ID,
                "The account is usually an expense or cost account.",
                RuleType.Invariant,
                ValidationCodes.PurchaseOrderNonItemLinePurchaseAccountTypeIsNotExpenseOrCostOfSales));

            // The tax-code type check uses TaxableLineValidation, as in the purchase-event line
            // version.
            Add(new BusinessRule(TaxableLineValidation.ValidationPurchaseTaxCodeType,
            Severity.Error,
            PROPERTY_TAX_CODE_ID,
            "TaxCodeId should not be LCT type.",
            RuleType.Invariant,
            ValidationCodes.PurchaseOrderTaxCodeTypeIsLCT));

            // Amount precision is an Error with no validation code.
            Add(new BusinessRule(CommonBusinessRules.DecimalPrecision,
            Severity.Error,
            PROPERTY_AMOUNT,
            "Amount decimal precision is incorrect.",
            RuleType.Invariant));
        }
    }
}
