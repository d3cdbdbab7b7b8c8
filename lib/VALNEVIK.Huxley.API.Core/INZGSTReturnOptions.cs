
namespace VALNEVIK.Huxley.API.Core
{
    public interface INZGSTReturnOptions : IAggregateRoot
    {
        int Id { get; }
    }
}
