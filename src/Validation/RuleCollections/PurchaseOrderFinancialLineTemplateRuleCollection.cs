/*
 * Builds three invariant rules for a purchase-order financial line template, covering the account
 * type, the tax code type and the amount's precision. It matches the non-template purchase-order
 * financial line, except that its codes carry a Template suffix and the tax check uses the
 * template validation class.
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
    public class PurchaseOrderFinancialLineTemplateRuleCollection : RuleCollection<IPurchaseOrderFinancialLineTemplate>
    {
        private const string PROPERTY_ACCOUNT_ID = "AccountId";
        private const string PROPERTY_TAX_CODE_ID = "TaxCodeId";
        private const string PROPERTY_AMOUNT = "Amount";

        public PurchaseOrderFinancialLineTemplateRuleCollection()
        {
            // Same warning method as the line version, reported with the Template code.
            Add(new BusinessRule(FinanceLineValidation.ValidationNonItemLinePurchaseAccountTypeWarning,
                Severity.Warning,
                PROPERTY_ACCOUNT_ID,
                "The account is usually an expense or cost account.",
                RuleType.Invariant,
                ValidationCodes.PurchaseOrderNonItemLinePurchaseAccountTypeIsNotExpenseOrCostOfSalesTemplate));

            // FinanceTaxCodeLineValidation is used here, not TaxableLineValidation, matching the
            // purchase-event template.
            Add(new BusinessRule(FinanceTaxCodeLineValidation.ValidationPurchaseTaxCodeType,
            Severity.Error,
            PROPERTY_TAX_CODE_ID,
            "TaxCodeId should not be LCT type.",
            RuleType.Invariant,
            ValidationCodes.PurchaseOrderTaxCodeTypeIsLCTTemplate));

            // Amount precision is checked as an Error, without a validation code.
            Add(new BusinessRule(CommonBusinessRules.DecimalPrecision,
            Severity.Error,
            PROPERTY_AMOUNT,
            "Amount decimal precision is incorrect.",
            RuleType.Invariant));
        }
    }
}
