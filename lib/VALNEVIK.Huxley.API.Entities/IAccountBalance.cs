/*
 * Holds one account's current balance in the local currency, and also in the foreign currency that
 * ForeignCurrencyId names when it is set.
 */
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IAccountBalance : IAggregateRoot
    {
        int Id { get; }

        int AccountId { get; set; }

        decimal CurrentBalance { get; set; }

        decimal CurrentBalanceForeign { get; set; }

        int? ForeignCurrencyId { get; set; }
    }
}
