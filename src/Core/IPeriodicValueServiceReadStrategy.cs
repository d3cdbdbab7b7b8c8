/*
 * Declares how periodic value items are read for a context: many at once by a set of keys, or one
 * by key within a data session.
 */
using VALNEVIK.Huxley.API.Core;
using System.Collections.Generic;

namespace VALNEVIK.Huxley.Services.Core
{
    public interface IPeriodicValueServiceReadStrategy<TAggregateRoot, TSapi, TKey>
		where TAggregateRoot : class, IAggregateRoot
		where TSapi : TAggregateRoot, ICloneable<TSapi>
	{
		IEnumerable<TAggregateRoot> GetItems(IPeriodicValueServiceContext context, IEnumerable<TKey> keys);

        /// <summary>
        /// Unlike GetItems, this takes the caller's data session.
        /// </summary>
        TAggregateRoot GetItemByKey(IPeriodicValueServiceContext context,IDataSession ds, TKey key);
	}
}
