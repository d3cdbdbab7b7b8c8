/*
 * Loads aggregate roots for a set of keys, through an optional bulk path or else one key at a
 * time. GetItems returns an empty sequence for no keys and otherwise calls TryGetItemsBulk. A null
 * result, which the base class always returns, sends the call to GetItemsWithRepository. That
 * fallback opens one unit of work for all the keys and reads each key through the context's
 * repository.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.PeriodicValueCollections;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;

namespace VALNEVIK.Huxley.Services.Core
{
    public class PeriodicValueServiceReadStrategy<TAggregateRoot, TSapi, TKey> : IPeriodicValueServiceReadStrategy<TAggregateRoot, TSapi, TKey>
        where TAggregateRoot: class, IAggregateRoot
        where TSapi: TAggregateRoot, ICloneable<TSapi>
    {
        public virtual IEnumerable<TAggregateRoot> GetItems(IPeriodicValueServiceContext context, IEnumerable<TKey> keys)
        {
            // The keys are copied to a list so that a lazy sequence is enumerated only once across
            // the check and the later reads.
            List<TKey> idList = keys.ToList();

            if (!idList.Any())
                return Enumerable.Empty<TAggregateRoot>();

            IEnumerable<TAggregateRoot> results = TryGetItemsBulk(context, idList);

            if (results != null)
                return results;

            return GetItemsWithRepository(context, idList);
        }

        protected virtual IEnumerable<TAggregateRoot> TryGetItemsBulk(IPeriodicValueServiceContext context, IList<TKey> keys)
        {
            return null;
        }

        protected virtual IEnumerable<TAggregateRoot> GetItemsWithRepository(IPeriodicValueServiceContext context, IList<TKey> keys)
        {
            var results = new List<TAggregateRoot>();
            using (IDataSession dataSession = context.CompanyFile.GetNewUnitOfWork(true))
            {
                // Keys with no matching item are dropped, so the result can be shorter than the
                // key list.
                results.AddRange(from key in keys
                    select GetItemByKey(context, dataSession, key)
                    into result where result != null select result);
            }
            return results;
        }

        public virtual TAggregateRoot GetItemByKey(IPeriodicValueServiceContext context, IDataSession ds, TKey key)
        {
            return
                (TAggregateRoot)
                    ((IPeriodicValueRepository<TSapi, TKey>) context.Repository).GetItemByKey((IUnitOfWork)ds, key);
        }
    }
}
