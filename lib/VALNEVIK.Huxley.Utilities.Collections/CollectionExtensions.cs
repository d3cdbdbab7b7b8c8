using System.Collections.Generic;
using System.Linq;

namespace VALNEVIK.Huxley.Utilities.Collections
{
    /// <summary>
    /// Helpers over sequences.
    /// </summary>
    public static class CollectionExtensions
    {
        /// <summary>
        /// Cuts a sequence into batches of at most batchSize items, in order: 7 items by 3 give 3, 3 and 1.
        /// </summary>
        public static IEnumerable<IEnumerable<T>> Split<T>(this IEnumerable<T> items, int batchSize)
        {
            return items.Select((item, index) => new { item, index })
                .GroupBy(x => x.index / batchSize)
                .Select(g => g.Select(x => x.item).ToList());
        }
    }
}
