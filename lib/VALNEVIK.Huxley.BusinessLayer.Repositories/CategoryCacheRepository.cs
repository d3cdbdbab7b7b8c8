/*
 * Matches category cache entries for the periodic value base by category, account, year and month.
 */
using VALNEVIK.Huxley.API.Services.Entities;
using System.Linq.Expressions;
using System;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class CategoryCacheRepository : PeriodicValueRepositoryBase<CategoryCache, ISAPICategoryCache, CategoryCacheKey>, ICategoryCacheRepository
    {
        protected override Expression<Func<CategoryCache, bool>> KeyFilter(CategoryCacheKey key)
        {
            // All four must equal the key's values, so a row for another month of the same
            // category and account does not match.
            return e => e.CategoryId == key.CategoryId && e.AccountId == key.AccountId && e.Year == key.Year && e.Month == key.Month;
        }

    }
}
