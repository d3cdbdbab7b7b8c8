/*
 * A unit of measure record: a read-only id and an editable name.
 */
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IUnitOfMeasure : IAggregateRoot
    {
        int Id { get; }

        string Name { get; set; }
    }
}
