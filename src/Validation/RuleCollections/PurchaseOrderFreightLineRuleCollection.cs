/*
 * Registers one Error rule for purchase-order freight lines. The rule checks that AccountId is the
 * expected freight link account and reports the PurchaseOrder-prefixed validation code when it is
 * not.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Services.Validation.Resources;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class PurchaseOrderFreightLineRuleCollection : RuleCollection<IPurchaseOrderFreightLine>
    {
        /// <summary>
        /// The string must match the AccountId property name on IPurchaseOrderFreightLine.
        /// </summary>
        private const string PROPERTY_ACCOUNT_ID = "AccountId";

        public PurchaseOrderFreightLineRuleCollection()
        {
            // The method is specific to purchase orders, distinct from the purchase-bill freight
            // method used for purchase events.
            Add(new BusinessRule(FinanceLineValidation.ValidationPurchaseOrderFreightLineLinkedAccount,
            Severity.Error,
            PROPERTY_ACCOUNT_ID,
            "Freight must use the Accounts Payable freight link account.",
            RuleType.Invariant,
            ValidationCodes.PurchaseOrderFreightAccountWasNotTheExpectedLinkAccount));
        }
    }
}
