using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface ICardBalanceForeign : IAggregateRoot
    {
        int Id { get; }
    }
}
