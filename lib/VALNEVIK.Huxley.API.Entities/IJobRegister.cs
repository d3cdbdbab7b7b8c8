/*
 * Holds a job's income, cost and expense totals for one account in one month and year, each with a
 * 13Period counterpart; every total has a setter and an AddTo method for adding an amount.
 */
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IJobRegister : IAggregateRoot
    {
        int Id { get; }

        decimal Income { get; set; }

        decimal Cost { get; set; }

        decimal Expense { get; set; }

        decimal Income13Period { get; set; }

        decimal Cost13Period { get; set; }

        decimal Expense13Period { get; set; }

        void AddToIncome(decimal amount);

        void AddToCost(decimal amount);

        void AddToExpense(decimal amount);

        void AddToIncome13Period(decimal amount);

        void AddToCost13Period(decimal amount);

        void AddToExpense13Period(decimal amount);

        int Month { get; set; }

        int Year { get; set; }

        int AccountId { get; set; }

        int JobId { get; set; }
    }
}
