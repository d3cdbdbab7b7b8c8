/*
 * An aggregate root that holds only a description text under a read-only Id.
 */
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IComment : IAggregateRoot
    {
        int Id { get; }

        string Description { get; set; }
    }
}
