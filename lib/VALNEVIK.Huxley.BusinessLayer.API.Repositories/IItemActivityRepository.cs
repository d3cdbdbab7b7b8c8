/*
 * Declares the item activity repository, with lookups of an item's activity records by item, by
 * year index, or from a year onward.
 */
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;
using System.Collections.Generic;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface IItemActivityRepository : IRepository<ISAPIItemActivity>
    {
        IItemActivity GetItemActivityByYearIndexAndItemId(IUnitOfWork uow, int itemId, short yearIndex);

        IEnumerable<IItemActivity> GetItemActivitiesByItemId(IUnitOfWork uow, int itemId);

        IEnumerable<ISAPIItemActivity> GetListOfFromYearOfItemActivities(IUnitOfWork uow, int itemId, int yearIndex);

        /// <summary>
        /// Returns both results through out parameters, balance then quantity, instead of a return
        /// value.
        /// </summary>
        void GetItemBeginningBalance(IUnitOfWork uow, int itemId, short yearIndex, out decimal balance, out decimal quantity);

    }
}
