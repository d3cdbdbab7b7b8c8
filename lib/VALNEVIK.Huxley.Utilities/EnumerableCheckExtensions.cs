using System.Collections.Generic;
using System.Linq;

namespace VALNEVIK.Huxley.Utilities
{
    /// <summary>
    /// Lists made from sequences that may be missing.
    /// </summary>
    public static class EnumerableCheckExtensions
    {
        /// <summary>
        /// The items as a list: an empty one when there is no sequence.
        /// </summary>
        public static List<T> ToListWithCheck<T>(this IEnumerable<T> items)
        {
            return items == null ? new List<T>() : items.ToList();
        }
    }
}
