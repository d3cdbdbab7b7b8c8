/*
 * Reads and updates per-account balance rows through the table that RepositoryBase gives for a
 * unit of work. Single lookups return the first row or null, and the zero test runs in memory. An
 * update adds an amount to each account in a hierarchy and creates any missing row. Nothing is
 * submitted here, so saving is left to the caller.
 */
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;
using System.Linq;
using System.Collections.Generic;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class AccountBalanceRepository : RepositoryBase<AccountBalance, ISAPIAccountBalance>, IAccountBalanceRepository
    {
        public ISAPIAccountBalance GetItemByAccountId(IUnitOfWork uow, int accountId)
        {
            return Table(uow).FirstOrDefault(b => b.AccountId == accountId);
        }

        public IEnumerable<ISAPIAccountBalance> GetItemsByAccountIds(IUnitOfWork uow, IEnumerable<int> accountIds)
        {
            var ids = accountIds.ToList();
            return Table(uow).Where(b => ids.Contains(b.AccountId)).ToList();
        }

        /// <summary>
        /// When the account has no rows, All returns true, so an account without a balance row
        /// counts as zero.
        /// </summary>
        public bool IsAccountCurrentBalanceZero(IUnitOfWork uow, int accountId)
        {
            // SQLite cannot compare decimals in SQL: the balances are read and compared here.
            return Table(uow).Where(b => b.AccountId == accountId).AsEnumerable().All(b => b.CurrentBalance == 0m && b.CurrentBalanceForeign == 0m);
        }

        public void UpdateAccountCurrentBalances(IUnitOfWork uow, IAccountHierarchy hierarchy, decimal amount)
        {
            foreach (var accountId in hierarchy)
            {
                var balance = Table(uow).FirstOrDefault(b => b.AccountId == accountId);
                if (balance == null)
                {
                    balance = new AccountBalance { AccountId = accountId };
                    Table(uow).InsertOnSubmit(balance);
                }
                // Only CurrentBalance changes, and CurrentBalanceForeign is left alone: a balance
                // of 100 with an amount of -30 becomes 70.
                balance.CurrentBalance += amount;
            }
        }
    }
}
