using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// A time-billing line of a sale event: units of an activity at a rate.
    /// </summary>
    public interface ISaleEventTimeBillingLine : ISaleEventFinancialLine, ITimeBillingLine
    {
        new int? ActivityId { get; set; }

        decimal UnitCount { get; set; }

        IMutableAmount UnitAmount { get; }

        decimal? UnitAmountForeign { get; set; }

        decimal? UnitAmountInclusive { get; set; }

        decimal? UnitAmountInclusiveForeign { get; set; }
    }
}
