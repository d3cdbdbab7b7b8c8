/*
 * Declares the repository of categories, with a lookup by identifier string and a count of all
 * categories, both within a unit of work.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface ICategoryRepository : IRepository<ISAPICategory>
    {
        ICategory GetCategoryByIdentifier(IUnitOfWork uow, string identifier);

        int GetCategoryCount(IUnitOfWork uow);
    }
}
