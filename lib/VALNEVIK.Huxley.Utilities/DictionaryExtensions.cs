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

        /// <summary>
        /// The value under the key, or the type's default when there is none.
        /// </summary>
        public static TValue GetValueElseDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            TValue value;
            return dictionary.TryGetValue(key, out value) ? value : default(TValue);
        }
    }
}
