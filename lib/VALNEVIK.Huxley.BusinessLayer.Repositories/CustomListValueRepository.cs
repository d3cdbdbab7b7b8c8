/*
 * Reads the values that belong to one custom list, identified by its id, and builds new values
 * tied to a list.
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
    public class CustomListValueRepository : RepositoryBase<CustomListValue, ISAPICustomListValue>, ICustomListValueRepository
    {
        public IEnumerable<ISAPICustomListValue> GetCustomListValuesByCustomList(IDataSession ds, int customListId)
        {
            // Returns the values sorted by Value. An id with no values gives an empty sequence.
            return Table(ds).Where(v => v.CustomListId == customListId).OrderBy(v => v.Value);
        }

        public ICustomListValue GetNewCustomListValue(int customListId)
        {
            // Only the owning list's id is set; the value itself is left for the caller.
            return new CustomListValue { CustomListId = customListId };
        }
    }
}
