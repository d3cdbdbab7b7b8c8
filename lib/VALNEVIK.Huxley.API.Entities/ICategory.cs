using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface ICategory : IAggregateRoot
    {
        int Id { get; }
    }
}
