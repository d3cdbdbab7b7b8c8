using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface ILocation : IAggregateRoot
    {
        int Id { get; }
    }
}
