using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface ICategoryCache : IAggregateRoot
    {
        int Id { get; }
    }
}
