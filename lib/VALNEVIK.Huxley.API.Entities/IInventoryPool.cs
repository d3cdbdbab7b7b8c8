using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A pool of units of an item at a location, at one cost: bought or adjusted in (average cost), received
    /// against an order, or sold before it was on hand (negative).
    /// </summary>
    public interface IInventoryPool : IAggregateRoot
    {
        int Id { get; }

        int ItemId { get; set; }

        int LocationId { get; set; }

        InventoryPoolType PoolType { get; set; }

        double Quantity { get; set; }

        decimal ActualCost { get; set; }

        bool IsClosed { get; set; }
    }
}
