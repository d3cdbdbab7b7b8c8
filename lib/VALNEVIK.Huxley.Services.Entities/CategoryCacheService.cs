/*
 * Reads the category cache records whose CategoryId equals the given id, in the caller's data
 * session.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Queries;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.Services.Entities
{
    /// <summary>
    /// The other half of CategoryCacheService: the records of one category.
    /// </summary>
    public partial class CategoryCacheService
    {
        public IEnumerable<ICategoryCache> GetItemsByCategory(IDataSession ds, int categoryId)
        {
            var query = new Query<ISAPICategoryCache> { new PropertyCriterion("CategoryId", categoryId) };
            // ToList runs the query here rather than when the caller enumerates the result.
            return Repository.GetItems(ds, query).Cast<ICategoryCache>().ToList();
        }
    }
}
