using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A template that SaleQuote transactions are made from.
    /// </summary>
    public interface ISaleQuoteTemplate : IAggregateRoot
    {
        int Id { get; }

        string Name { get; set; }

        IMutableAmount Amount { get; }
    }
}
