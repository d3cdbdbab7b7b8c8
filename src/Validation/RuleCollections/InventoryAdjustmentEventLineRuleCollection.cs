/*
 * Registers four rules for one inventory adjustment line: an item id check through
 * InventoryAdjustmentEventLineValidation, a lower bound and a precision check on UnitAmount, and a
 * precision check on TotalAmount. Unlike the other collections, this one builds its property keys
 * from lambda expressions instead of typing them as literals.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class InventoryAdjustmentEventLineRuleCollection : RuleCollection<IInventoryAdjustmentEventLine>
    {
        /// <summary>
        /// These are instance fields rather than constants because each value comes from a method
        /// call. C# runs field initializers before the constructor body, so the names are already
        /// set when the Add calls below use them. Each lambda reads the property directly, so
        /// renaming ItemId, UnitAmount or TotalAmount on the interface breaks compilation here
        /// instead of leaving a stale key.
        /// </summary>
        private string PROPERTY_ITEM_ID = ObjectDescriber.GetName((IInventoryAdjustmentEventLine r) => r.ItemId);
        private string PROPERTY_LINE_UNITAMOUNT = ObjectDescriber.GetName((IInventoryAdjustmentEventLine r) => r.UnitAmount);
        private string PROPERTY_LINE_TOTALAMOUNT = ObjectDescriber.GetName((IInventoryAdjustmentEventLine r) => r.TotalAmount);

        public InventoryAdjustmentEventLineRuleCollection() : base()
        {
            Add(new BusinessRule
                (
                new BusinessRuleHandler(InventoryAdjustmentEventLineValidation.ValidateItemId),
                Severity.Envelope,
                PROPERTY_ITEM_ID,
                "Item Id is required or does not exist and must be InventoriedItem type",
                RuleType.Rule
                ));

            Add(new BusinessRule
                (
                new BusinessRuleHandler(CommonBusinessRules.DecimalMinValue),
                Severity.Envelope,
                PROPERTY_LINE_UNITAMOUNT,
                "UnitAmount should not be less than 0.",
                RuleType.Rule
                ));

            Add(new BusinessRule
                (
                new BusinessRuleHandler(CommonBusinessRules.DecimalPrecision),
                Severity.Envelope,
                PROPERTY_LINE_UNITAMOUNT,
                "UnitAmount precision is incorrect.",
                RuleType.Rule
                ));

            Add(new BusinessRule
                (
                new BusinessRuleHandler(CommonBusinessRules.DecimalPrecision),
                Severity.Envelope,
                PROPERTY_LINE_TOTALAMOUNT,
                "TotalAmount precision is incorrect",
                RuleType.Rule
                ));
        }
    }
}
