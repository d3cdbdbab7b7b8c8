
namespace VALNEVIK.Huxley.API.Core
{
    public interface IBASLinkOptions : IAggregateRoot
    {
        int Id { get; }
    }
}
