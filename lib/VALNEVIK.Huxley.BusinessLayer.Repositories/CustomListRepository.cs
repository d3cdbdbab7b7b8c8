/*
 * Finds custom lists by list type and index and builds new unstored lists. The methods that return
 * sequences sort by index and copy the results into lists.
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
    public class CustomListRepository : RepositoryBase<CustomList, ISAPICustomList>, ICustomListRepository
    {
        public ICustomList GetCustomListByTypeIndex(IDataSession ds, CustomListType type, int index)
        {
            // Returns null when no list has both the type and the index.
            return Table(ds).FirstOrDefault(l => l.Type == type && l.Index == index);
        }

        public IEnumerable<ISAPICustomList> GetCustomListByType(IDataSession ds, CustomListType type)
        {
            // Returns the lists of one type, ordered by index and read into a list before
            // returning.
            return Table(ds).Where(l => l.Type == type).OrderBy(l => l.Index).ToList();
        }

        public IEnumerable<ISAPICustomList> GetAllCustomLists(IDataSession ds)
        {
            // Sorts by type first, then by index within each type.
            return Table(ds).OrderBy(l => l.Type).ThenBy(l => l.Index).ToList();
        }

        public ICustomList GetNewItem(CustomListType type, int index)
        {
            // Only type and index are set, and nothing here stores the list.
            return new CustomList { Type = type, Index = index };
        }
    }
}
