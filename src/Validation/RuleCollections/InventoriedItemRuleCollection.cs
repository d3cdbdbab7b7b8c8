/*
 * Registers two lower-bound rules for an inventoried item, both using
 * CommonBusinessRules.NullableDoubleMinValue at Envelope severity. One rule covers
 * DefaultReorderQuantity and the other covers MinimumLevelForReinventoryAlert. The minimum itself
 * is not given to either rule here; only the messages state that the value must be positive.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class InventoriedItemRuleCollection : RuleCollection<IInventoriedItem>
    {
        private const string PROPERTY_DEFAULT_REORDER_QUANTITY = "DefaultReorderQuantity";
        /// <summary>
        /// The string must match the interface member name exactly; it is longer than the
        /// constant's own name suggests.
        /// </summary>
        private const string PROPERTY_MIN_LEVEL_ALERT = "MinimumLevelForReinventoryAlert";

        public InventoriedItemRuleCollection()
            : base()
        {
            Add(new BusinessRule(
                        new BusinessRuleHandler(CommonBusinessRules.NullableDoubleMinValue),
                        Severity.Envelope,
                        PROPERTY_DEFAULT_REORDER_QUANTITY,
                        "Inventoried Default Reorder Quantity must be positive",
                        RuleType.Rule
            ));

            Add
            (
                new BusinessRule
                (
                    new BusinessRuleHandler(CommonBusinessRules.NullableDoubleMinValue),
                    Severity.Envelope,
                    PROPERTY_MIN_LEVEL_ALERT,
                    "Inventoried Minimum Level For Reinventory value must be positive",
                    RuleType.Rule
                )
            );
        }
    }
}
