using VALNEVIK.Huxley.API.Core.Validation;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>An item and location whose stock a change would take below zero.</summary>
    public class InventoryValidationResult : IInventoryValidationResult
    {
        public int ItemId { get; set; }

        public int LocationId { get; set; }
    }
}
