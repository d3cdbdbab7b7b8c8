/*
 * Shows a list of indexed child entities as an IDictionary<int, TInterface> keyed by each child's
 * Index, with no key store of its own: each lookup scans the list, and enumeration, Keys and
 * Values come sorted by Index. Add writes the key into the child's Index before adding it to the
 * list, and the indexer's setter removes any child of that index first, so writes through this
 * view keep one child per index.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An entity's list of indexed child entities seen as a dictionary of their interface by index: setting an
    /// index replaces the child of that index, removing it removes the child from the list.
    /// </summary>
    public class InterfaceDictionary<TInterface, TEntity> : IDictionary<int, TInterface>
        where TEntity : class, TInterface, IIndexedChild
    {
        private readonly List<TEntity> _items;

        public InterfaceDictionary(List<TEntity> items)
        {
            _items = items;
        }

        /// <summary>
        /// Built again on each use; for children with indexes 3, 1, 2 in list order, enumeration
        /// yields keys 1, 2, 3.
        /// </summary>
        private IEnumerable<KeyValuePair<int, TInterface>> Pairs =>
            _items.OrderBy(i => i.Index).Select(i => new KeyValuePair<int, TInterface>(i.Index, i));

        public TInterface this[int key]
        {
            get
            {
                // FirstOrDefault gives the first child with the index, so if the list was given
                // two children of one index directly, only the first is seen.
                var item = _items.FirstOrDefault(i => i.Index == key);
                if (item == null)
                {
                    throw new KeyNotFoundException(key.ToString());
                }
                return item;
            }
            set
            {
                // Remove first so the Add below cannot throw for an existing key: setting key 2
                // drops the child of index 2 and adds the new one with Index 2.
                Remove(key);
                Add(key, value);
            }
        }

        /// <summary>
        /// Keys and Values are snapshot lists; changing them does not change the children.
        /// </summary>
        public ICollection<int> Keys => Pairs.Select(p => p.Key).ToList();

        public ICollection<TInterface> Values => Pairs.Select(p => p.Value).ToList();

        /// <summary>
        /// The list length, which equals the number of keys only while indexes are unique.
        /// </summary>
        public int Count => _items.Count;

        public bool IsReadOnly => false;

        public void Add(int key, TInterface value)
        {
            // Checked before the cast and the Index write, so a duplicate key leaves both the list
            // and the value untouched.
            if (ContainsKey(key))
            {
                throw new System.ArgumentException("An item with the same index has already been added: " + key);
            }
            // Casting throws InvalidCastException for another implementation; any Index the value
            // had is overwritten by key.
            var entity = (TEntity)value;
            entity.Index = key;
            _items.Add(entity);
        }

        public void Add(KeyValuePair<int, TInterface> item) => Add(item.Key, item.Value);

        public void Clear() => _items.Clear();

        /// <summary>
        /// A pair matches only when the child at that index is the very same object, not an equal
        /// one.
        /// </summary>
        public bool Contains(KeyValuePair<int, TInterface> item) =>
            _items.Any(i => i.Index == item.Key && ReferenceEquals(i, item.Value));

        public bool ContainsKey(int key) => _items.Any(i => i.Index == key);

        public void CopyTo(KeyValuePair<int, TInterface>[] array, int arrayIndex) => Pairs.ToList().CopyTo(array, arrayIndex);

        public IEnumerator<KeyValuePair<int, TInterface>> GetEnumerator() => Pairs.GetEnumerator();

        /// <summary>
        /// RemoveAll drops every child with that index and returns true if there was at least one.
        /// </summary>
        public bool Remove(int key) => _items.RemoveAll(i => i.Index == key) > 0;

        /// <summary>
        /// Removes by key only after Contains confirms that this object sits at that index.
        /// </summary>
        public bool Remove(KeyValuePair<int, TInterface> item) => Contains(item) && Remove(item.Key);

        public bool TryGetValue(int key, [MaybeNullWhen(false)] out TInterface value)
        {
            // A missing key gives null for value and false.
            var item = _items.FirstOrDefault(i => i.Index == key);
            value = item;
            return item != null;
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
