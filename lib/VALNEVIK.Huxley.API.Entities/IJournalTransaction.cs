using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IJournalTransaction : IAggregateRoot
    {
        int Id { get; }
    }
}
