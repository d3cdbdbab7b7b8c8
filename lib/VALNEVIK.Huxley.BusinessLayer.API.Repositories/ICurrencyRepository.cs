/*
 * Declares the repository of currencies, with a check that a code is unused or unique, a lookup by
 * code, and a check for an empty currency list.
 */
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;
using System.Collections.Generic;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface ICurrencyRepository : IRepository<ISAPICurrency>
    {
        /// <summary>
        /// Runs on a unit of work, unlike the two lookups below.
        /// </summary>
        bool CheckCodeIsUnusedOrUnique(IUnitOfWork uow, string code);

        ISAPICurrency GetCurrencyByCode(IDataSession ds, string code);

        bool IsCurrencyListEmpty(IDataSession ds);

    }
}
