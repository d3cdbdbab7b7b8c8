/*
 * An aggregate root that pairs an account and a category by id for one month of one year.
 */
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface ICategoryCache : IAggregateRoot
    {
        int Id { get; }

        int Month { get; set; }

        int Year { get; set; }

        int AccountId { get; set; }

        int CategoryId { get; set; }
    }
}
