/*
 * Reads currencies by code and tells whether a code is used at most once or whether there are no
 * currencies at all.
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
    public class CurrencyRepository : RepositoryBase<Currency, ISAPICurrency>, ICurrencyRepository
    {
        public bool CheckCodeIsUnusedOrUnique(IUnitOfWork uow, string code)
        {
            // True when no currency or exactly one has the code, so a stored record that already
            // holds the code still passes; two or more matches give false.
            return Table(uow).Count(c => c.Code == code) <= 1;
        }

        public ISAPICurrency GetCurrencyByCode(IDataSession ds, string code)
        {
            // Returns null when no currency has the code.
            return Table(ds).FirstOrDefault(c => c.Code == code);
        }

        public bool IsCurrencyListEmpty(IDataSession ds)
        {
            return !Table(ds).Any();
        }
    }
}
