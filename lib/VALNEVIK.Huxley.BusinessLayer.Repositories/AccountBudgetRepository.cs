using VALNEVIK.Huxley.API.Services.Entities;
using System.Linq.Expressions;
using System;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class AccountBudgetRepository : PeriodicValueRepositoryBase<AccountBudget, ISAPIAccountBudget, AccountBudgetKey>, IAccountBudgetRepository
    {
        protected override Expression<Func<AccountBudget, bool>> KeyFilter(AccountBudgetKey key)
        {
            return e => e.AccountId == key.AccountId && e.Year == key.Year;
        }

    }
}
