using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IJob : IAggregateRoot
    {
        int Id { get; }
    }
}
