using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface ICurrency : IAggregateRoot
    {
        int Id { get; }
    }
}
