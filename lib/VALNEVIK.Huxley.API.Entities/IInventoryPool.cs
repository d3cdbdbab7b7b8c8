using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IInventoryPool : IAggregateRoot
    {
        int Id { get; }
    }
}
