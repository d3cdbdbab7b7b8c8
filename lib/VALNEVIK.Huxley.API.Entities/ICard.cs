using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface ICard : IAggregateRoot
    {
        CardType Type { get; }

        int Id { get; }
    }
}
