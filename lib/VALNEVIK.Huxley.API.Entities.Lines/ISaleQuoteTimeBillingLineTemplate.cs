namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// A timebilling line of a SaleQuote template.
    /// </summary>
    public interface ISaleQuoteTimeBillingLineTemplate : ISaleQuoteFinancialLineTemplate
    {

    }
}
