/*
 * Registers two required-value rules for an item image, both at Envelope severity.
 * ItemImageValidation.ValidateItemIdExists checks ItemId, and ValidateItemImage checks ItemImage.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class ItemImageRuleCollection : RuleCollection<IItemImage>
    {
        /// <summary>
        /// These literal keys must match the IItemImage member names. ItemImage here names the
        /// property, not the entity type.
        /// </summary>
        private const string PROPERTY_ITEM_ID = "ItemId";
        private const string PROPERTY_ITEM_IMAGE = "ItemImage";

        public ItemImageRuleCollection()
            : base()
        {
            Add(new BusinessRule
                    (
                    new BusinessRuleHandler(ItemImageValidation.ValidateItemIdExists),
                    Severity.Envelope,
                    PROPERTY_ITEM_ID,
                    "Item ID is required.",
                    RuleType.Rule
                    ));

            Add(new BusinessRule
                    (
                    new BusinessRuleHandler(ItemImageValidation.ValidateItemImage),
                    Severity.Envelope,
                    PROPERTY_ITEM_IMAGE,
                    "Item Image is required.",
                    RuleType.Rule
                    ));
        }
    }
}
