using System.Linq;
using System;
using System.Collections.Generic;

namespace VALNEVIK.Huxley.Utilities
{
    /// <summary>
    /// Helpers on sequences.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Runs the action on each item in turn.
        /// </summary>
        /// <summary>
        /// The items, each turned into a result (a Select that is read at once).
        /// </summary>
        public static IEnumerable<TResult> Map<T, TResult>(this IEnumerable<T> items, Func<T, TResult> map)
        {
            return items.Select(map).ToList();
        }

        /// <summary>
        /// The items that pass the test (a Where that is read at once).
        /// </summary>
        public static IEnumerable<T> Filter<T>(this IEnumerable<T> items, Func<T, bool> test)
        {
            return items.Where(test).ToList();
        }

        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
            {
                action(item);
            }
        }

        /// <summary>
        /// Reads the sequence into a list now (while its data session is open); no sequence gives an empty list.
        /// </summary>
        public static List<T> ToListWithCheck<T>(this IEnumerable<T> source)
        {
            return source == null ? new List<T>() : source.ToList();
        }
    }
}
