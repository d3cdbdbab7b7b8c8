/*
 * Builds the invariant rules for a purchase-event financial line template. It has the same three
 * checks as the non-template financial line: the account type, the tax code type and the amount's
 * precision. The validation codes carry a Template suffix, so template results can be told apart
 * from line results.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Services.Validation.Resources;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ValidationFramework.CommonRules;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class PurchaseEventFinancialLineTemplateRuleCollection : RuleCollection<IPurchaseEventFinancialLineTemplate>
    {
        private const string PROPERTY_ACCOUNT_ID = "AccountId";
        private const string PROPERTY_TAX_CODE_ID = "TaxCodeId";
        private const string PROPERTY_AMOUNT = "Amount";

        public PurchaseEventFinancialLineTemplateRuleCollection()
        {
            // Same warning as the line version, but reported with the Template variant of the
            // code.
            Add(new BusinessRule(FinanceLineValidation.ValidationNonItemLinePurchaseAccountTypeWarning,
                Severity.Warning,
                PROPERTY_ACCOUNT_ID,
                "The account is usually an expense or cost account.",
                RuleType.Invariant,
                ValidationCodeWarning.NonItemLinePurchaseAccountTypeIsNotExpenseOrCostOfSalesTemplate));

            // The method group is FinanceTaxCodeLineValidation.ValidationPurchaseTaxCodeType here,
            // not the TaxableLineValidation method that the non-template financial line uses.
            Add(new BusinessRule(FinanceTaxCodeLineValidation.ValidationPurchaseTaxCodeType,
            Severity.Error,
            PROPERTY_TAX_CODE_ID,
            "TaxCodeId should not be LCT type.",
            RuleType.Invariant,
            ValidationCodes.PurchaseTaxCodeTypeIsLCTTemplate));

            // Precision on Amount is an Error with no validation code attached.
            Add(new BusinessRule(CommonBusinessRules.DecimalPrecision,
            Severity.Error,
            PROPERTY_AMOUNT,
            "Amount decimal precision is incorrect.",
            RuleType.Invariant));
        }
    }
}
