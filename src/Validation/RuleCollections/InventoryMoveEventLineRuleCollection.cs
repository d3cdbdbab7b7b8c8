/*
 * Registers two rules on an IInventoryMoveEventLine, one for ItemId and one for UnitCount, each
 * supplied by InventoryMoveEventLineValidation and added without a severity.
 */
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    /// <summary>
    /// Rule collection holding validation rules for a <see cref="IInventoryMoveEventLine"/> line.
    /// </summary>
    public class InventoryMoveEventLineRuleCollection : RuleCollection<IInventoryMoveEventLine>
    {
        private const string PROPERTY_ITEM_ID = "ItemId";
        private const string PROPERTY_LINE_UNITCOUNT = "UnitCount";

        public InventoryMoveEventLineRuleCollection()
        {
            // One rule carries three conditions in its message: the id is present, it exists, and
            // it is an inventoried item. A failure therefore does not say which one broke.
            Add(new BusinessRule(InventoryMoveEventLineValidation.ValidateItemID, PROPERTY_ITEM_ID, "Item Id is required or does not exist and must be InventoriedItem type"));
            Add(new BusinessRule(InventoryMoveEventLineValidation.ValidateUnitCount, PROPERTY_LINE_UNITCOUNT, "UnitCount should not be less than 0."));
        }
    }
}
