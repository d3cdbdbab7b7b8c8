/*
 * Registers one Error rule for purchase-order freight line templates. The rule checks AccountId
 * against the freight link account through the purchase-order template method, and reports the
 * Template variant of the purchase-order freight code.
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
    public class PurchaseOrderFreightLineTemplateRuleCollection : RuleCollection<IPurchaseOrderFreightLineTemplate>
    {
        /// <summary>
        /// The property name is matched by string against IPurchaseOrderFreightLineTemplate.
        /// </summary>
        private const string PROPERTY_ACCOUNT_ID = "AccountId";

        public PurchaseOrderFreightLineTemplateRuleCollection()
        {
            // The method is ValidationPurchaseOrderFreightLineTemplateLinkAccount, not the
            // LinkedAccount method the non-template line uses.
            Add(new BusinessRule(FinanceLineValidation.ValidationPurchaseOrderFreightLineTemplateLinkAccount,
            Severity.Error,
            PROPERTY_ACCOUNT_ID,
            "Freight must use the Accounts Payable freight link account.",
            RuleType.Invariant,
            ValidationCodes.PurchaseOrderFreightAccountWasNotTheExpectedLinkAccountTemplate));
        }
    }
}
