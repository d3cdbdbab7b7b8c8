/*
 * Repository contract for an account's foreign balances.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface IAccountBalanceForeignRepository : IRepository<ISAPIAccountBalanceForeign>
    {
        /// <summary>
        /// Lookup by account id gives a sequence of foreign balances, not one item.
        /// </summary>
        IEnumerable<ISAPIAccountBalanceForeign> GetItemByAccountId(IUnitOfWork uow, int accountId);
    }
}
