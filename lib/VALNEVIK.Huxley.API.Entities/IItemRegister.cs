/*
 * Holds one item's figures for a month of a year: units and amounts sold and purchased, and cost
 * of sales, each nullable.
 */
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IItemRegister : IAggregateRoot
    {
        int Id { get; }

        int Month { get; set; }

        int Year { get; set; }

        int ItemId { get; set; }

        decimal? SoldUnits { get; set; }

        decimal? PurchaseUnits { get; set; }

        decimal? SoldAmount { get; set; }

        decimal? PurchaseAmount { get; set; }

        decimal? CostOfSales { get; set; }
    }
}
