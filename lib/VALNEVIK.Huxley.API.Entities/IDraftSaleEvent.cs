using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IDraftSaleEvent : IAggregateRoot
    {
        int Id { get; }
    }
}
