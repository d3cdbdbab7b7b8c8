/*
 * Stores, reads and deletes lists of integer ids, each list kept under a string name key.
 */
using System.Collections.Generic;

namespace VALNEVIK.Huxley.API.Services.Core
{
    public interface ISelectedItemStoreService : IService
    {
        bool InsertSelectedItemId(string name, IList<int> idList);

        bool DeleteSelectedItemIdByKey(string name);

        IList<int> GetSelectedItemIdByKey(string name);
    }
}
