using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// A timebilling line of a SaleQuote.
    /// </summary>
    public interface ISaleQuoteTimeBillingLine : ISaleQuoteFinancialLine
    {
        decimal UnitCount { get; set; }

        IMutableAmount UnitAmount { get; }

        decimal? UnitAmountInclusive { get; set; }
    }
}
