/*
 * Declares the contract every typed repository shares. It covers new and duplicate items,
 * queryable reads, lookups by id, and attach, insert, update and delete. Most reads come in one
 * overload taking a unit of work and one taking a data session. Counting and existence checks take
 * an executable query over the same item type.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.Core;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// Reads and writes one kind of aggregate in a unit of work.
    /// </summary>
    public interface IRepository<T> : IRepositoryBase
    {
        T GetNewItem();

        T GetDuplicateItem(T item);

        /// <summary>
        /// The overload to call depends on whether the caller holds a unit of work or only a data
        /// session.
        /// </summary>
        IQueryable<T> GetAllItemsE(IUnitOfWork uow);

        IQueryable<T> GetAllItemsE(IDataSession ds);

        IEnumerable<T> GetMultipleItemsById(IUnitOfWork uow, IEnumerable<int> ids);

        int ItemCount(IDataSession ds);

        bool ItemExists(IUnitOfWork uow, int id);

        T GetItemById(IUnitOfWork uow, int id);

        T GetItemById(IDataSession ds, int id);

        /// <summary>
        /// The two attachToContext overloads differ only in the order of their parameters.
        /// </summary>
        T GetItemById(IUnitOfWork uow, bool attachToContext, int id);

        T GetItemById(IUnitOfWork uow, int id, bool attachToContext);

        void Attach(IUnitOfWork uow, T item);

        void Insert(IUnitOfWork uow, T item);

        void Update(IUnitOfWork uow, T item);

        void Delete(IUnitOfWork uow, T item);

        /// <summary>
        /// GetItems, GetItemCount and HasAnyItems all take the same executable query against a data
        /// session.
        /// </summary>
        IEnumerable<T> GetItems(IDataSession ds, IExecutableQuery<T> query);

        int GetItemCount(IDataSession ds, IExecutableQuery<T> query);

        bool HasAnyItems(IDataSession ds, IExecutableQuery<T> query);
    }
}
