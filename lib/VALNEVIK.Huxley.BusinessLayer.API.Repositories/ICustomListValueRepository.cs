/*
 * Declares the repository of the values of custom lists, read for one list id through a data
 * session, with a factory for a new value of a given list.
 */
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;
using System.Collections.Generic;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface ICustomListValueRepository : IRepository<ISAPICustomListValue>
    {
        IEnumerable<ISAPICustomListValue> GetCustomListValuesByCustomList(IDataSession ds, int customListId);

        ICustomListValue GetNewCustomListValue(int customListId);

    }
}
