using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// A line that sells or buys a number of units of an item at a unit price, less a discount.
    /// </summary>
    public interface IItemLine
    {
        int? ItemId { get; set; }

        int? LocationId { get; set; }

        decimal UnitCount { get; set; }

        /// <summary>The unit price, tax exclusive.</summary>
        IMutableAmount UnitAmount { get; }

        decimal? UnitAmountForeign { get; set; }

        /// <summary>The unit price, tax inclusive, when the line was entered so.</summary>
        decimal? UnitAmountInclusive { get; set; }

        decimal? UnitAmountInclusiveForeign { get; set; }

        decimal PercentDiscount { get; set; }
    }
}
