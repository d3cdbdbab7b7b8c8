using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// A timebilling line of a SaleOrder.
    /// </summary>
    public interface ISaleOrderTimeBillingLine : ISaleOrderFinancialLine
    {
        decimal UnitCount { get; set; }

        IMutableAmount UnitAmount { get; }

        decimal? UnitAmountInclusive { get; set; }
    }
}
