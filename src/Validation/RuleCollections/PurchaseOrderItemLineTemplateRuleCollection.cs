/*
 * Builds two invariant Error rules for a purchase-order item line template: one checks the item
 * type and one checks the amount balance. Unlike the non-template purchase-order item line, it has
 * no LocationId check.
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
    public class PurchaseOrderItemLineTemplateRuleCollection : RuleCollection<IPurchaseOrderItemLineTemplate>
    {
        /// <summary>
        /// The property names are strings matched against IPurchaseOrderItemLineTemplate.
        /// </summary>
        private const string PROPERTY_ITEM_ID = "ItemId";
        private const string PROPERTY_AMOUNT = "Amount";

        public PurchaseOrderItemLineTemplateRuleCollection()
        {
            // Same item-type method as the line version, with the Template variant of the
            // purchase-order code.
            Add(new BusinessRule(ItemLineValidation.ValidationPurchaseItemType,
            Severity.Error,
            PROPERTY_ITEM_ID,
            "The item needs to be of type buy or inventoried.",
            RuleType.Invariant,
            ValidationCodes.PurchaseOrderItemIsNotPurchasableTemplate));

            // The balance check uses the template-specific validation class and carries no code.
            Add(new BusinessRule(PurchaseOrderItemLineTemplateValidation.ValidationItemLineTotalBalance,
            Severity.Error,
            PROPERTY_AMOUNT,
            "The item total amount does not balance with the quantity, price and discount calculation.",
            RuleType.Invariant));
        }
    }
}
