using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.Core;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// A repository of values kept per period (balances, budgets, registers), found by their key.
    /// </summary>
    public interface IPeriodicValueRepository<T, TKey> : IRepository<T>
    {
        T GetItemByKey(IUnitOfWork uow, TKey key);

        /// <summary>
        /// A new, unsaved record carrying the key.
        /// </summary>
        T GetNewItem(TKey key);

        void Update(IDataSession ds, T item);
    }
}
