/*
 * Adds one rule for IInventoryBasedEventLine, binding
 * InventoryBasedEventLineValidation.ValidateLocationId to the LocationId property. The message
 * names the line an ItemLine, so callers see that wording rather than the interface name.
 */
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    /// <summary>
    /// Rule collection holding validation rules for a <see cref="IInventoryBasedEventLine"/> line.
    /// </summary>
    public class InventoryBasedEventLineRuleCollection : RuleCollection<IInventoryBasedEventLine>
    {
        private const string PROPERTY_LOCATION_ID = "LocationId";

        public InventoryBasedEventLineRuleCollection()
        {
            Add(new BusinessRule(InventoryBasedEventLineValidation.ValidateLocationId, PROPERTY_LOCATION_ID, "ItemLine must have a valid LocationId."));
        }
    }
}
