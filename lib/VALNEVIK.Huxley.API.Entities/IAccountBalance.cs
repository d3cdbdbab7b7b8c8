using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IAccountBalance : IAggregateRoot
    {
        int Id { get; }
    }
}
