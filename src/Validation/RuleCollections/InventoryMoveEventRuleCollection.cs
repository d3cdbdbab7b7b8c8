/*
 * Holds three rules for a whole IInventoryMoveEvent, checked by InventoryMoveEventValidation.
 * Their messages concern a balanced amount, having more than one location, and having inventoried
 * items on the list.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    /// <summary>
    /// Rule collection holding validation rules for a <see cref="IInventoryMoveEvent"/>.
    /// </summary>
    public class InventoryMoveEventRuleCollection : RuleCollection<IInventoryMoveEvent>
    {
        /// <summary>
        /// These are the same literals used by the move-line rules, so event-level failures are
        /// reported under UnitCount, LocationId and ItemId.
        /// </summary>
        private const string PROPERTY_LINE_UNITCOUNT = "UnitCount";
        private const string PROPERTY_LINE_LOCATION = "LocationId";
        private const string PROPERTY_ITEM_ID = "ItemId";

        public InventoryMoveEventRuleCollection()
        {
            Add(new BusinessRule(InventoryMoveEventValidation.ValidateIsMoveEventBalance, PROPERTY_LINE_UNITCOUNT, "You cannot move items with an out-of-balance amount"));
            Add(new BusinessRule(InventoryMoveEventValidation.ValidateMultipleLocationsExist, PROPERTY_LINE_LOCATION, "Multiple locations are needed before moving items"));
            Add(new BusinessRule(InventoryMoveEventValidation.ValidateInventoriedItemExist, PROPERTY_ITEM_ID, "No Inventoried Items on the list"));
        }
    }
}
