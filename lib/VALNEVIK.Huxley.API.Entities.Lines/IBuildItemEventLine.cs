using VALNEVIK.Huxley.BusinessLayer.API;

namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// A line of an auto-build: units of a component taken out (negative) or of the built item put in (positive)
    /// at a location, at a unit cost; the amount is posted to the item's asset account.
    /// </summary>
    public interface IBuildItemEventLine : IFinanceLine, IInventoryAmountEventLine, IInventoryBasedEventLine
    {
        new int? ItemId { get; set; }

        new int? LocationId { get; set; }

        new decimal UnitCount { get; set; }

        decimal UnitAmount { get; set; }

        /// <summary>The value the line moves (its amount).</summary>
        new decimal TotalAmount { get; set; }
    }
}
