/*
 * Declares the stock checks for an inventory adjustment event. One rule checks the current value
 * and reports against UnitAmount. Two rules report against UnitCount: the first at Warning
 * severity and the second at Envelope severity. All three handlers live in
 * InventoryAdjustmentEventValidation.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class InventoryAdjustmentEventRuleCollection : RuleCollection<IInventoryAdjustmentEvent>
    {
        private const string PROPERTY_LINE_UNITCOUNT = "UnitCount";
        private const string PROPERTY_ITEM_UNITAMOUNT = "UnitAmount";

        /// <summary>
        /// There is no explicit base() call here, but C# still runs the parameterless base
        /// constructor first, the same as in the collections that write it out.
        /// </summary>
        public InventoryAdjustmentEventRuleCollection()
        {
            Add(new BusinessRule
                (
                    new BusinessRuleHandler(InventoryAdjustmentEventValidation.ValidateCurrentValue),
                    Severity.Envelope,
                    PROPERTY_ITEM_UNITAMOUNT,
                    "Incorrect inventory quantity or amount",
                    RuleType.Rule
                ));

            // Warning is the only severity in this file other than Envelope. This rule's message
            // ties it to a negative-inventory setting, while the next rule reports plain
            // insufficient stock.
            Add(new BusinessRule
                (
                    new BusinessRuleHandler(InventoryAdjustmentEventValidation.ValidateUnitCountForNegativeInventory),
                    Severity.Warning,
                    PROPERTY_LINE_UNITCOUNT,
                    "Insufficient Stock warning for Negative Inventory is On",
                    RuleType.Rule
                ));

            Add(new BusinessRule
                (
                    new BusinessRuleHandler(InventoryAdjustmentEventValidation.ValidateUnitCount),
                    Severity.Envelope,
                    PROPERTY_LINE_UNITCOUNT,
                    "Insufficient Stock",
                    RuleType.Rule
                ));
        }
    }
}
