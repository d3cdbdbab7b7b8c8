using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface ICardRegister : IAggregateRoot
    {
        int Id { get; }
    }
}
