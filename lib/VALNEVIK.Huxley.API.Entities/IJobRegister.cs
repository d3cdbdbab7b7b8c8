using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IJobRegister : IAggregateRoot
    {
        int Id { get; }
    }
}
