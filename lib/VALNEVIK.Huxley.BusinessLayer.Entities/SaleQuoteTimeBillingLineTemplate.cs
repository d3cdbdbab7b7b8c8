using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A time billing line of a SaleQuote template: a number of units at a unit price.
    /// </summary>
    public class SaleQuoteTimeBillingLineTemplate : SaleQuoteFinancialLineTemplate, ISaleQuoteTimeBillingLineTemplate
    {
        public decimal UnitCount { get; set; }

        public decimal UnitPrice { get; set; }

        public decimal? UnitAmountInclusive { get; set; }
    }
}
