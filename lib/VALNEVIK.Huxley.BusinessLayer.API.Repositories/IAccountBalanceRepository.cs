/*
 * Repository contract for account balances: reads one or many by account id, tests for a zero
 * current balance, and adds an amount to every account of a hierarchy.
 */
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;
using System.Collections.Generic;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface IAccountBalanceRepository : IRepository<ISAPIAccountBalance>
    {
        ISAPIAccountBalance GetItemByAccountId(IUnitOfWork uow, int accountId);

        /// <summary>
        /// Batch form of GetItemByAccountId for several accounts in one call.
        /// </summary>
        IEnumerable<ISAPIAccountBalance> GetItemsByAccountIds(IUnitOfWork uow, IEnumerable<int> accountIds);

        bool IsAccountCurrentBalanceZero(IUnitOfWork uow, int accountId);

        /// <summary>Adds the amount to the current balance of each account of the hierarchy.</summary>
        void UpdateAccountCurrentBalances(IUnitOfWork uow, IAccountHierarchy hierarchy, decimal amount);

    }
}
