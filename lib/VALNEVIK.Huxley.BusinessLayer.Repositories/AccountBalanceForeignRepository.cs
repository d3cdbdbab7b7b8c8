/*
 * Reads the foreign-currency balance rows of one account through the table that RepositoryBase
 * gives for a unit of work.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class AccountBalanceForeignRepository : RepositoryBase<AccountBalanceForeign, ISAPIAccountBalanceForeign>, IAccountBalanceForeignRepository
    {
        public IEnumerable<ISAPIAccountBalanceForeign> GetItemByAccountId(IUnitOfWork uow, int accountId)
        {
            // ToList runs the query at once; an account with no rows gives an empty list.
            return Table(uow).Where(b => b.AccountId == accountId).ToList();
        }
    }
}
