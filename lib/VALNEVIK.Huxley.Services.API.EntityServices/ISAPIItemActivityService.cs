/*
 * Adds item-activity members to the combined item-activity service and IItemActivity
 * business-object contracts. These members are addressed by item id and either a short year index
 * or a date with a 13-period flag.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    public interface ISAPIItemActivityService : IIntItemActivityService, ISAPIBusinessObjectService<IItemActivity>
    {
        IItemActivity GetItemActivityByYearIndexAndItemId(IDataSession ds, int itemId, short yearIndex);

        IEnumerable<IItemActivity> GetItemActivitiesByItemId(IDataSession ds, int itemId);

        /// <summary>
        /// Returns its two results, amount and quantity, through decimal out parameters rather than
        /// a return value.
        /// </summary>
        void GetItemActivityByItemAndDate(IDataSession ds, int itemId, DateTime asAt, bool is13Period, out decimal amount, out decimal quantity);

        /// <summary>
        /// Write counterpart of the read above, taking the same item, date and 13-period flag plus
        /// the amount and quantity.
        /// </summary>
        void SetItemActivity(IDataSession ds, int itemId, DateTime asAt, decimal amount, decimal quantity, bool is13Period);

        void UpdateBeginingBalance(IDataSession ds, int itemId, short yearIndex);
    }
}
