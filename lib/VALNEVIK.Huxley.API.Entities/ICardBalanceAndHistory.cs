using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface ICardBalanceAndHistory : IAggregateRoot
    {
        int Id { get; }
    }
}
