/*
 * Registers one Error rule for purchase-event freight lines. The rule checks that AccountId is the
 * expected freight link account and reports FreightAccountWasNotTheExpectedLinkAccount when it is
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
    public class PurchaseEventFreightLineRuleCollection : RuleCollection<IPurchaseEventFreightLine>
    {
        /// <summary>
        /// String name of the property the rule result is attached to; it must match the property
        /// on IPurchaseEventFreightLine.
        /// </summary>
        private const string PROPERTY_ACCOUNT_ID = "AccountId";

        public PurchaseEventFreightLineRuleCollection()
        {
            // The validation method group is specific to purchase bills, distinct from the
            // purchase-order freight method used elsewhere.
            Add(new BusinessRule(FinanceLineValidation.ValidationPurchaseBillFreightLineLinkedAccount,
            Severity.Error,
            PROPERTY_ACCOUNT_ID,
            "Freight must use the Accounts Payable freight link account.",
            RuleType.Invariant,
            ValidationCodes.FreightAccountWasNotTheExpectedLinkAccount));
        }
    }
}
