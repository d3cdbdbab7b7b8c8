using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface ICustomListValue : IAggregateRoot
    {
        int Id { get; }
    }
}
