using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IItemRegister : IAggregateRoot
    {
        int Id { get; }
    }
}
