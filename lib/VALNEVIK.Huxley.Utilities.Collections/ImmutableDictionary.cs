/*
 * Wraps a private Dictionary copied from the given entries and exposes it only through read-only
 * members, so later changes to the source dictionary do not show through.
 */
using System.Collections;
using System.Collections.Generic;

namespace VALNEVIK.Huxley.Utilities.Collections
{
    /// <summary>A dictionary that keeps a copy of the entries it is made from and cannot be changed afterwards.</summary>
    public class ImmutableDictionary<TKey, TValue> : IReadOnlyDictionary<TKey, TValue>
    {
        private readonly Dictionary<TKey, TValue> _entries;

        public ImmutableDictionary(IDictionary<TKey, TValue> entries)
        {
            // The copy uses the default key comparer, not the source's; a null entries argument
            // makes the Dictionary constructor throw.
            _entries = new Dictionary<TKey, TValue>(entries);
        }

        public TValue this[TKey key] => _entries[key];

        public IEnumerable<TKey> Keys => _entries.Keys;

        public IEnumerable<TValue> Values => _entries.Values;

        public int Count => _entries.Count;

        public bool ContainsKey(TKey key) => _entries.ContainsKey(key);

        public bool TryGetValue(TKey key, out TValue value) => _entries.TryGetValue(key, out value);

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => _entries.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
