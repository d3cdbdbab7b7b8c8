using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface ICategoryRegister : IAggregateRoot
    {
        int Id { get; }
    }
}
