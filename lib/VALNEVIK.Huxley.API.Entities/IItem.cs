using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IItem : IAggregateRoot
    {
        int Id { get; }
    }
}
