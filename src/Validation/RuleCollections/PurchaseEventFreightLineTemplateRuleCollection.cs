/*
 * Registers one Error rule for purchase-event freight line templates. The rule checks AccountId
 * against the freight link account through the template-specific validation method, and reports
 * the Template variant of the validation code.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Services.Validation.Resources;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class PurchaseEventFreightLineTemplateRuleCollection : RuleCollection<IPurchaseEventFreightLineTemplate>
    {
        private const string PROPERTY_ACCOUNT_ID = "AccountId";

        public PurchaseEventFreightLineTemplateRuleCollection()
        {
            // The method is ValidationPurchaseBillFreightLineTemplateLinkAccount, not the
            // LinkedAccount method that the non-template freight line uses.
            Add(new BusinessRule(FinanceLineValidation.ValidationPurchaseBillFreightLineTemplateLinkAccount,
            Severity.Error,
            PROPERTY_ACCOUNT_ID,
            "Freight must use the Accounts Payable freight link account.",
            RuleType.Invariant,
            ValidationCodes.FreightAccountWasNotTheExpectedLinkAccountTemplate));
        }
    }
}
