/*
 * Holds the budget amount set for one account within one job.
 */
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IJobBudget : IAggregateRoot
    {
        int Id { get; }

        int JobId { get; set; }

        int AccountId { get; set; }

        IMutableAmount Budget { get; }
    }
}
