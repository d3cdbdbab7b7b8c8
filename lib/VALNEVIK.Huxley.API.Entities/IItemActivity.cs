using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IItemActivity : IAggregateRoot
    {
        int Id { get; }
    }
}
