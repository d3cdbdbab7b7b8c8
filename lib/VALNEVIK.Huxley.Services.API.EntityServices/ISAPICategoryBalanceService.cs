/*
 * Adds a query for the ICategoryBalance records of one category, run in the caller's data session,
 * to the category balance business-object service.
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
    public interface ISAPICategoryBalanceService : IIntCategoryBalanceService, ISAPIBusinessObjectService<ICategoryBalance>
    {

        /// <summary>
        /// Returns a sequence, not a single balance.
        /// </summary>
        IEnumerable<ICategoryBalance> GetItemsByCategory(IDataSession ds, int categoryId);
    }
}
