namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// The currency of a transaction: no currency id means local currency; the exchange rate gives foreign
    /// units per local unit.
    /// </summary>
    public interface IForeignCurrencyDetails
    {
        int? ForeignCurrencyId { get; }

        decimal? CurrencyExchangeRate { get; }
    }
}
