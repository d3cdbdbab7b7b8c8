/*
 * Contract for an item line of a sale order, adding to the financial line a unit count, a unit
 * amount, an item, a location and a discount.
 */
using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API;

namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// A item line of a SaleOrder.
    /// </summary>
    public interface ISaleOrderItemLine : ISaleOrderFinancialLine
    {
        decimal UnitCount { get; set; }

        IMutableAmount UnitAmount { get; }

        /// <summary>
        /// Unlike the count and discount, the inclusive and foreign unit prices are nullable and
        /// may stay unset.
        /// </summary>
        decimal? UnitAmountInclusive { get; set; }
        decimal? UnitAmountForeign { get; set; }
        decimal? UnitAmountInclusiveForeign { get; set; }

        int? ItemId { get; set; }

        int? LocationId { get; set; }

        decimal PercentDiscount { get; set; }
    }
}
