using System;
using System.Collections.Generic;

namespace VALNEVIK.Huxley.Utilities
{
    /// <summary>
    /// Dictionary lookups that fill themselves.
    /// </summary>
    public static class DictionaryExtensions
    {
        /// <summary>
        /// The value under the key; when there is none, the factory's value, which is kept under the key
        /// (a null value too, so the factory runs once for each key).
        /// </summary>
        public static TValue GetValueOr<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, Func<TValue> factory)
        {
            TValue value;
            if (!dictionary.TryGetValue(key, out value))
            {
                value = factory();
                dictionary[key] = value;
            }
            return value;
        }
    }
}
