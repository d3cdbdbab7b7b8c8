/*
 * Holds one item's activity for one year index: an amount balance, a quantity balance, per-period
 * amount and quantity arrays, their get-only totals, and two methods that add to a single period
 * by its index.
 */
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IItemActivity : IAggregateRoot
    {
        int Id { get; }

        int ItemId { get; set; }

        short YearIndex { get; set; }

        decimal Balance { get; set; }

        decimal QtyBalance { get; set; }

        decimal[] Period { get; }

        decimal[] PeriodQty { get; }

        decimal TotalAmount { get; }

        decimal TotalQuantity { get; }

        void AddToActivityAmount(int periodIndex, decimal amount);

        void AddToActivityQuantity(int periodIndex, decimal quantity);
    }
}
