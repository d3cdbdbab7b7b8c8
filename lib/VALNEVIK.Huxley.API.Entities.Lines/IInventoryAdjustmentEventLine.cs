using VALNEVIK.Huxley.BusinessLayer.API;

namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// A line of an inventory adjustment: units of an item at a location in (positive) or out (negative), at a unit
    /// cost, the amount posted against the line's account (and the item's asset account).
    /// </summary>
    public interface IInventoryAdjustmentEventLine : IFinanceLine, IInventoryAmountEventLine, IInventoryBasedEventLine
    {
        new int? ItemId { get; set; }

        new int? LocationId { get; set; }

        new decimal UnitCount { get; set; }

        decimal UnitAmount { get; set; }

        /// <summary>The value the line moves (its amount).</summary>
        new decimal TotalAmount { get; set; }
    }
}
