using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IInventoryTransaction : IAggregateRoot
    {
        int Id { get; }
    }
}
