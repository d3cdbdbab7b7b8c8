using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface INZGSTReturnOptions : IAggregateRoot
    {
        int Id { get; }
    }
}
