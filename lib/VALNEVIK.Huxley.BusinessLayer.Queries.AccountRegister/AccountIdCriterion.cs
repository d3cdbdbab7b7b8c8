/*
 * Matches an account register record when its AccountId equals the id fixed at construction. The
 * data session is not consulted.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.AccountRegister
{
    /// <summary>
    /// Registers of one account.
    /// </summary>
    public class AccountIdCriterion : IQueryCriterion<ISAPIAccountRegister>
    {
        private readonly int _accountId;

        public AccountIdCriterion(int accountId)
        {
            _accountId = accountId;
        }

        public bool IsMatch(IDataSession ds, ISAPIAccountRegister item)
        {
            // Exact integer comparison against an id that cannot change after construction.
            return item.AccountId == _accountId;
        }
    }
}
