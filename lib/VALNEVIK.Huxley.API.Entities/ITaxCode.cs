using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface ITaxCode : IAggregateRoot
    {
        int Id { get; }
    }
}
