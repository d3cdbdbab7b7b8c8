using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IJobCache : IAggregateRoot
    {
        int Id { get; }
    }
}
