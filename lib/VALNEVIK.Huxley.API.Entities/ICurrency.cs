/*
 * A currency that inherits its display format and keeps a manually set exchange rate beside a
 * retrieved one.
 */
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface ICurrency : ICurrencyFormat, IAggregateRoot
    {
        int Id { get; }

        decimal ManualExchangeRate { get; set; }

        decimal RetrievedExchangeRate { get; set; }
    }
}
