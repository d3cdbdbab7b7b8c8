/*
 * Matches budget records of the given account whose Amount is not zero, so zero-amount entries
 * drop out. The data session is not used.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.AccountBudget
{
    /// <summary>
    /// Budgets of one account that hold an amount other than zero.
    /// </summary>
    public class AccountBudgetZeroAccountBudgetCriterion : IQueryCriterion<ISAPIAccountBudget>
    {
        private readonly int _accountId;

        public AccountBudgetZeroAccountBudgetCriterion(int accountId)
        {
            _accountId = accountId;
        }

        public bool IsMatch(IDataSession ds, ISAPIAccountBudget item)
        {
            // Both tests must pass: an Amount of 0.00 fails even for the right account.
            return item.AccountId == _accountId && item.Amount != 0m;
        }
    }
}
