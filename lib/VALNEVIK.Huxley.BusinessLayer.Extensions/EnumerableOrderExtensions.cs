using System.Collections.Generic;
using System.Linq;

namespace VALNEVIK.Huxley.BusinessLayer.Extensions
{
    /// <summary>
    /// Lists taken in the order they are held.
    /// </summary>
    public static class EnumerableOrderExtensions
    {
        /// <summary>The items as a list, in the order the sequence gives them (a list is taken as it is).</summary>
        public static IList<T> AsOrderedList<T>(this IEnumerable<T> items)
        {
            return items as IList<T> ?? items.ToList();
        }
    }
}
