/*
 * Builds three invariant Error rules for a purchase-order item line: the item must be purchasable,
 * the amount must balance, and the LocationId must be valid. Only the item-type rule carries a
 * validation code.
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
    public class PurchaseOrderItemLineRuleCollection : RuleCollection<IPurchaseOrderItemLine>
    {
        private const string PROPERTY_ITEM_ID = "ItemId";
        private const string PROPERTY_AMOUNT = "Amount";
        /// <summary>
        /// LocationId is checked only in this collection among the item-line collections here.
        /// </summary>
        private const string PROPERTY_LOCATION_ID = "LocationId";

        public PurchaseOrderItemLineRuleCollection()
        {
            // Same item-type method as the purchase-event item line, but with the
            // PurchaseOrder-prefixed code.
            Add(new BusinessRule(ItemLineValidation.ValidationPurchaseItemType,
            Severity.Error,
            PROPERTY_ITEM_ID,
            "The item needs to be of type buy or inventoried.",
            RuleType.Invariant,
            ValidationCodes.PurchaseOrderItemIsNotPurchasable));

            // The balance check uses PurchaseOrderItemLineValidation, reported against Amount.
            Add(new BusinessRule(PurchaseOrderItemLineValidation.ValidationItemLineTotalBalance,
            Severity.Error,
            PROPERTY_AMOUNT,
            "The item total amount does not balance with the quantity, price and discount calculation.",
            RuleType.Invariant));

            // A missing or invalid LocationId is an Error with no validation code.
            Add(new BusinessRule(PurchaseOrderItemLineValidation.ValidateLocationId,
            Severity.Error,
            PROPERTY_LOCATION_ID,
            "ItemLine must have a valid LocationId.",
            RuleType.Invariant));
        }
    }
}
