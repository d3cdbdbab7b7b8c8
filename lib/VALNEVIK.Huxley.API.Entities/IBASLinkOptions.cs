using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IBASLinkOptions : IAggregateRoot
    {
        int Id { get; }
    }
}
