using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IAccountRegister : IAggregateRoot
    {
        int Id { get; }
    }
}
