/*
 * Builds two invariant Error rules for a purchase-event item line template: one checks the item
 * type and one checks the amount balance. Unlike the non-template item line, it has no checks on
 * precision, unit of measure or unit count.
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
    public class PurchaseEventItemLineTemplateRuleCollection : RuleCollection<IPurchaseEventItemLineTemplate>
    {
        private const string PROPERTY_ITEM_ID = "ItemId";
        private const string PROPERTY_AMOUNT = "Amount";

        public PurchaseEventItemLineTemplateRuleCollection()
        {
            // Same item-type method as the line version, with the Template validation code.
            Add(new BusinessRule(ItemLineValidation.ValidationPurchaseItemType,
            Severity.Error,
            PROPERTY_ITEM_ID,
            "The item needs to be of type buy or inventoried.",
            RuleType.Invariant,
            ValidationCodes.ItemIsNotPurchasableTemplate));

            // The balance check uses the template-specific validation class rather than
            // PurchaseEventItemLineValidation.
            Add(new BusinessRule(PurchaseEventItemLineTemplateValidation.ValidationItemLineTotalBalance,
            Severity.Error,
            PROPERTY_AMOUNT,
            "The item total amount does not balance with the quantity, price and discount calculation.",
            RuleType.Invariant));
        }
    }
}
