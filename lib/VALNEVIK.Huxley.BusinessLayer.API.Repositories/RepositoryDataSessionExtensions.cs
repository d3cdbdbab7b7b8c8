using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.Core;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The repository updates asked for with the data session the services hold (a unit of work).
    /// </summary>
    public static class RepositoryDataSessionExtensions
    {
        public static void Update<T>(this IRepository<T> repository, IDataSession ds, T item)
        {
            repository.Update((IUnitOfWork)ds, item);
        }
    }
}
