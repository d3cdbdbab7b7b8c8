using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IContactLog : IAggregateRoot
    {
        int Id { get; }
    }
}
