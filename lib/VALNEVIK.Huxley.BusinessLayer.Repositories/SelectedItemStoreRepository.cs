/*
 * Saved selections are rows that share a Name. This repository reads them back in RecordID order
 * and adds or removes them in batches.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// Saved selections: rows of ids that share a name.
    /// </summary>
    public class SelectedItemStoreRepository : RepositoryBase<SavedSelectedItem, ISAPISavedSelectedItem>, ISelectedItemStoreRepository
    {
        public IEnumerable<ISAPISavedSelectedItem> GetSelectedItems(IUnitOfWork uow, string name)
        {
            // The query is returned without ToList, so it runs only when the caller enumerates it
            // and needs the session still open then.
            return Table(uow).Where(i => i.Name == name).OrderBy(i => i.RecordID);
        }

        public void Insert(IUnitOfWork uow, IEnumerable<ISAPISavedSelectedItem> items)
        {
            // Each item must be a SavedSelectedItem, or Cast throws when the sequence is
            // enumerated.
            Table(uow).InsertAllOnSubmit(items.Cast<SavedSelectedItem>());
        }

        public void DeleteSelectedItem(IUnitOfWork uow, IEnumerable<ISAPISavedSelectedItem> items)
        {
            Table(uow).DeleteAllOnSubmit(items.Cast<SavedSelectedItem>());
        }
    }
}
