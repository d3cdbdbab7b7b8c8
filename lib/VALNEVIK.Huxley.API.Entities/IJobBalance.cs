/*
 * Tracks one account's balance within one job, as an opening balance and a current balance that
 * AddToCurrentBalance adds amounts to.
 */
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IJobBalance : IAggregateRoot
    {
        int Id { get; }

        decimal OpeningBalance { get; set; }

        decimal CurrentBalance { get; set; }

        void AddToCurrentBalance(decimal amount);

        int AccountId { get; set; }

        int JobId { get; set; }
    }
}
