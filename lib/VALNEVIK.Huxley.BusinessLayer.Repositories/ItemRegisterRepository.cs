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
        protected override Expression<Func<ItemRegister, bool>> KeyFilter(ItemRegisterKey key)
        {
            return e => e.ItemId == key.ItemId && e.Year == key.Year && e.Month == key.Month;
        }

    }
}
