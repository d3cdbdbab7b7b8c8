using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface ICategoryBalance : IAggregateRoot
    {
        int Id { get; }
    }
}
