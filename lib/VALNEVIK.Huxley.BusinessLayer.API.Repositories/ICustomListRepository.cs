/*
 * Declares the repository of custom lists, each named by a CustomListType and an index, read by
 * type and index, by type, or all together, through a data session.
 */
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;
using System.Collections.Generic;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface ICustomListRepository : IRepository<ISAPICustomList>
    {
        ICustomList GetCustomListByTypeIndex(IDataSession ds, CustomListType type, int index);

        IEnumerable<ISAPICustomList> GetCustomListByType(IDataSession ds, CustomListType type);

        IEnumerable<ISAPICustomList> GetAllCustomLists(IDataSession ds);

        /// <summary>
        /// The same type-and-index pair seeds a new list.
        /// </summary>
        ICustomList GetNewItem(CustomListType type, int index);

    }
}
