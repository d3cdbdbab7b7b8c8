using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>The running balance of an account in one foreign currency, with its local value.</summary>
    public interface ISAPIAccountBalanceForeign : IAggregateRoot
    {
        int Id { get; }

        int AccountId { get; set; }

        int ForeignCurrencyId { get; set; }

        decimal CurrentBalanceLocal { get; set; }

        decimal CurrentBalanceForeign { get; set; }
    }
}
