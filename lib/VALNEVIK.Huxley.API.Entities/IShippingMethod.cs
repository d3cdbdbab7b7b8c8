/*
 * A shipping method record: a read-only id and an editable description.
 */
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IShippingMethod : IAggregateRoot
    {
        int Id { get; }

        string Description { get; set; }
    }
}
