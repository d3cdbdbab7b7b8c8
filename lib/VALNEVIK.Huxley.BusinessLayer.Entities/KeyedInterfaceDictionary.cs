using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An entity's list of child entities seen as a dictionary of their interface, keyed by a column of the child.
    /// </summary>
    public class KeyedInterfaceDictionary<TInterface, TEntity> : IDictionary<int, TInterface>
        where TEntity : class, TInterface
    {
        /// <summary>
        /// The entity's own list: every change goes straight into it, and each lookup scans it in
        /// order.
        /// </summary>
        private readonly List<TEntity> _items;
        private readonly Func<TEntity, int> _getKey;
        private readonly Action<TEntity, int> _setKey;

        public KeyedInterfaceDictionary(List<TEntity> items, Func<TEntity, int> getKey, Action<TEntity, int> setKey)
        {
            _items = items;
            _getKey = getKey;
            _setKey = setKey;
        }

        /// <summary>
        /// First match only; if two items share a key, the later one is never found.
        /// </summary>
        private TEntity Find(int key) => _items.FirstOrDefault(i => _getKey(i) == key);

        public TInterface this[int key]
        {
            get
            {
                var item = Find(key);
                if (item == null)
                {
                    throw new KeyNotFoundException(key.ToString());
                }
                return item;
            }
            set
            {
                // Replaces any item with this key; the new item goes to the end of the list.
                Remove(key);
                Add(key, value);
            }
        }

        /// <summary>
        /// Keys and Values are copies; editing them changes nothing here.
        /// </summary>
        public ICollection<int> Keys => _items.Select(_getKey).ToList();

        public ICollection<TInterface> Values => _items.Cast<TInterface>().ToList();

        public int Count => _items.Count;

        public bool IsReadOnly => false;

        public void Add(int key, TInterface value)
        {
            if (ContainsKey(key))
            {
                throw new ArgumentException("An item with the same key has already been added: " + key);
            }
            // The value must be a TEntity; other implementations throw InvalidCastException.
            var entity = (TEntity)value;
            // Writes the key into the entity, so its column matches the dictionary key.
            _setKey(entity, key);
            _items.Add(entity);
        }

        public void Add(KeyValuePair<int, TInterface> item) => Add(item.Key, item.Value);

        public void Clear() => _items.Clear();

        /// <summary>
        /// Matches by the key and the entity's Equals.
        /// </summary>
        public bool Contains(KeyValuePair<int, TInterface> item) => ContainsKey(item.Key) && Equals(Find(item.Key), item.Value);

        public bool ContainsKey(int key) => Find(key) != null;

        public void CopyTo(KeyValuePair<int, TInterface>[] array, int arrayIndex)
        {
            foreach (var pair in this)
            {
                // No bounds check: an array too short throws IndexOutOfRangeException.
                array[arrayIndex++] = pair;
            }
        }

        public IEnumerator<KeyValuePair<int, TInterface>> GetEnumerator()
        {
            // Enumerates a snapshot, so changing the dictionary while looping does not throw.
            return _items.Select(i => new KeyValuePair<int, TInterface>(_getKey(i), i)).ToList().GetEnumerator();
        }

        public bool Remove(int key)
        {
            var item = Find(key);
            // Removes only the first item with the key.
            return item != null && _items.Remove(item);
        }

        public bool Remove(KeyValuePair<int, TInterface> item) => Contains(item) && Remove(item.Key);

        public bool TryGetValue(int key, out TInterface value)
        {
            var item = Find(key);
            value = item;
            return item != null;
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
