/*
 * Registers two error-severity syntax rules for item activity records, both reported against
 * ItemId. One rejects a duplicated item id and year index pair, and the other requires the item id
 * to be found.
 */
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.Core;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.ValidationFramework;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;

    /// <summary>
    /// The item activity rule collection.
    /// </summary>
    public class ItemActivityRuleCollection : RuleCollection<IItemActivity>
    {
        private const string PROPERTY_YEAR_INDEX = "YearIndex";
        /// <summary>
        /// These are literal property names, so unlike lambda-derived names they will not follow a
        /// rename of the property.
        /// </summary>
        private const string PROPERTY_ITEM_ID = "ItemId";

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemActivityRuleCollection" /> class.
        /// </summary>
        public ItemActivityRuleCollection()
        {
            // The duplication concerns the pair of item id and year index, yet the error is
            // attached to ItemId alone.
            this.Add(new BusinessRule(ItemActivityValidation.CheckIfItemDuplicated, Severity.Error, PROPERTY_ITEM_ID, "The Item Id and Year Index cannot be duplicated.", RuleType.Syntax));
            this.Add(new BusinessRule(ItemActivityValidation.ItemIdExist, Severity.Error, PROPERTY_ITEM_ID, "The Item Id cannot be found.", RuleType.Syntax));
        }
    }
}
