using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface ICardBalanceForeign : IAggregateRoot
    {
        int Id { get; }

        int CardId { get; set; }

        int CurrencyId { get; set; }

        decimal CurrentBalance { get; set; }
    }
}
