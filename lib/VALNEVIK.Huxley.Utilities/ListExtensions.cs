using System.Collections.Generic;

namespace VALNEVIK.Huxley.Utilities
{
    public static class ListExtensions
    {
        /// <summary>Adds each item in turn to the list.</summary>
        public static void AddRange<T>(this IList<T> list, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                list.Add(item);
            }
        }
    }
}
