/*
 * An aggregate root with a read-only Id that can be cloned as its own type.
 */
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IDocument : IAggregateRoot, ICloneable<IDocument>
    {
        int Id { get; }
    }
}
