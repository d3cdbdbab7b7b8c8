using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>A card's balance in one foreign currency, in that currency and in the local one.</summary>
    public interface ICardBalanceForeign : IAggregateRoot
    {
        int Id { get; }

        int CardId { get; set; }

        int ForeignCurrencyId { get; set; }

        decimal CurrentBalanceLocal { get; set; }

        decimal CurrentBalanceForeign { get; set; }

        decimal ConversionOpeningBalanceForeign { get; set; }
    }
}
