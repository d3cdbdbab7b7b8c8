/*
 * Declares storage of saved selected items, which are read by name and inserted or deleted in
 * batches within a unit of work.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface ISelectedItemStoreRepository : IRepository<ISAPISavedSelectedItem>
    {
        IEnumerable<ISAPISavedSelectedItem> GetSelectedItems(IUnitOfWork uow, string name);

        /// <summary>
        /// Adds a batch form next to the single-item Insert inherited from the generic repository.
        /// </summary>
        void Insert(IUnitOfWork uow, IEnumerable<ISAPISavedSelectedItem> items);

        void DeleteSelectedItem(IUnitOfWork uow, IEnumerable<ISAPISavedSelectedItem> items);
    }
}
