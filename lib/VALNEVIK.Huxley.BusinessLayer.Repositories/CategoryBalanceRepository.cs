/*
 * Matches category balances for the periodic value base by category and account.
 */
using VALNEVIK.Huxley.API.Services.Entities;
using System.Linq.Expressions;
using System;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class CategoryBalanceRepository : PeriodicValueRepositoryBase<CategoryBalance, ISAPICategoryBalance, CategoryBalanceKey>, ICategoryBalanceRepository
    {
        protected override Expression<Func<CategoryBalance, bool>> KeyFilter(CategoryBalanceKey key)
        {
            // Only CategoryId and AccountId are compared, so any balance row of that category and
            // account matches the key.
            return e => e.CategoryId == key.CategoryId && e.AccountId == key.AccountId;
        }

    }
}
