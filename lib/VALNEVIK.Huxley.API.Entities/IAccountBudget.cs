/*
 * Holds the amount budgeted for one account in one month of one year.
 */
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IAccountBudget : IAggregateRoot
    {
        int Id { get; }

        int Year { get; set; }

        int AccountId { get; set; }

        int Month { get; set; }

        decimal Amount { get; set; }
    }
}
