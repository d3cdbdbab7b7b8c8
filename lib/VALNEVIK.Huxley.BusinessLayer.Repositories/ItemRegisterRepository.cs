/*
 * Stores item registers on the periodic-value base and supplies that base with a key match on
 * item, year and month. It also lists one item's registers in calendar order.
 */
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;
using System.Linq;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Services.Entities;
using System.Linq.Expressions;
using System;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class ItemRegisterRepository : PeriodicValueRepositoryBase<ItemRegister, ISAPIItemRegister, ItemRegisterKey>, IItemRegisterRepository
    {
        public IEnumerable<ISAPIItemRegister> GetItemRegistersByItemId(IUnitOfWork uow, int itemId)
        {
            // The query is returned without ToList, so every enumeration queries the table again;
            // ordering by year and then month gives calendar order, e.g. 2023/12 before 2024/1.
            return Table(uow).Where(r => r.ItemId == itemId).OrderBy(r => r.Year).ThenBy(r => r.Month);
        }
        protected override Expression<Func<ItemRegister, bool>> KeyFilter(ItemRegisterKey key)
        {
            // All three parts must match: a row with the same item and month but another year is
            // excluded.
            return e => e.ItemId == key.ItemId && e.Year == key.Year && e.Month == key.Month;
        }

    }
}
