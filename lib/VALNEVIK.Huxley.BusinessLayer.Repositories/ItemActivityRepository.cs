using VALNEVIK.Huxley.DataAccessLayer;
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
    public class ItemActivityRepository : RepositoryBase<ItemActivity, ISAPIItemActivity>, IItemActivityRepository
    {
        public IItemActivity GetItemActivityByYearIndexAndItemId(IUnitOfWork uow, int itemId, short yearIndex)
        {
            return Table(uow).FirstOrDefault(a => a.ItemId == itemId && a.YearIndex == yearIndex);
        }

        public IEnumerable<IItemActivity> GetItemActivitiesByItemId(IUnitOfWork uow, int itemId)
        {
            return Table(uow).Where(a => a.ItemId == itemId).OrderBy(a => a.YearIndex).ToList();
        }

        public IEnumerable<ISAPIItemActivity> GetListOfFromYearOfItemActivities(IUnitOfWork uow, int itemId, int yearIndex)
        {
            // The years after the given one, whose beginning balances the given year's activity changes.
            return Table(uow).Where(a => a.ItemId == itemId && a.YearIndex > yearIndex).OrderBy(a => a.YearIndex).ToList();
        }

        public void GetItemBeginningBalance(IUnitOfWork uow, int itemId, short yearIndex, out decimal balance, out decimal quantity)
        {
            // The activity of all the item's earlier years (read and summed here: SQLite cannot sum decimals),
            // with the years this session has added and not yet submitted.
            var earlier = Table(uow).Where(a => a.ItemId == itemId && a.YearIndex < yearIndex).ToList()
                .Concat(((HuxleyDataContext)uow).GetChangeSet().Inserts.OfType<ItemActivity>()
                    .Where(a => a.ItemId == itemId && a.YearIndex < yearIndex)).ToList();
            balance = earlier.Sum(a => a.TotalAmount);
            quantity = earlier.Sum(a => a.TotalQuantity);
        }
    }
}
