using System.Collections.Generic;
using System.Linq;

namespace VALNEVIK.Huxley.Utilities.General
{
    /// <summary>
    /// Sequence checks the services use.
    /// </summary>
    public static class CollectionExtensions
    {
        /// <summary>
        /// Whether the sequence has no items; no sequence counts as empty.
        /// </summary>
        public static bool IsEmpty<T>(this IEnumerable<T> source)
        {
            return source == null || !source.Any();
        }

        /// <summary>
        /// Whether the sequence has items (a string, characters).
        /// </summary>
        public static bool IsNotEmpty<T>(this IEnumerable<T> source)
        {
            return !source.IsEmpty();
        }
    }
}
