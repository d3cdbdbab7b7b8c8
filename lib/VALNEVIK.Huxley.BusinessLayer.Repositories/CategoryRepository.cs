/*
 * Finds categories by identifier without regard to letter case, and counts them.
 */
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class CategoryRepository : RepositoryBase<Category, ISAPICategory>, ICategoryRepository
    {
        /// <summary>The category with this identifier (in any letter case), or null.</summary>
        public ICategory GetCategoryByIdentifier(IUnitOfWork uow, string identifier)
        {
            // A null identifier returns null without any query.
            if (identifier == null)
            {
                return null;
            }
            // Both sides are upper-cased, so "abc" finds a row stored as "ABC". Rows with no
            // identifier are skipped, and the first match is returned.
            var upper = identifier.ToUpperInvariant();
            return Table(uow).FirstOrDefault(c => c.Identifier != null && c.Identifier.ToUpper() == upper);
        }

        public int GetCategoryCount(IUnitOfWork uow)
        {
            return Table(uow).Count();
        }
    }
}
