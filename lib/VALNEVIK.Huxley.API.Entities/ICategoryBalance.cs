/*
 * An aggregate root that pairs an account id with a category id under a read-only Id.
 */
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface ICategoryBalance : IAggregateRoot
    {
        int Id { get; }

        int AccountId { get; set; }

        int CategoryId { get; set; }
    }
}
