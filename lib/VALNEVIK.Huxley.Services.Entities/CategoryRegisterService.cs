/*
 * Reads the category register records whose CategoryId equals the given id, in the caller's data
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
    /// The other half of CategoryRegisterService: the records of one category.
    /// </summary>
    public partial class CategoryRegisterService
    {
        public IEnumerable<ICategoryRegister> GetItemsByCategory(IDataSession ds, int categoryId)
        {
            var query = new Query<ISAPICategoryRegister> { new PropertyCriterion("CategoryId", categoryId) };
            // ToList runs the query here rather than when the caller enumerates the result.
            return Repository.GetItems(ds, query).Cast<ICategoryRegister>().ToList();
        }
    }
}
