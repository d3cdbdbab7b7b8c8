using VALNEVIK.Huxley.BusinessLayer.API;

namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// A line of an inventory move: units of an item out of (negative) or into (positive) a location.
    /// </summary>
    public interface IInventoryMoveEventLine : INonFinancialInventoryEventLine, IInventoryBasedEventLine
    {
        new int? ItemId { get; set; }

        new int? LocationId { get; set; }

        new decimal UnitCount { get; set; }

        string Description { get; set; }
    }
}
