/*
 * Shows an entity's List<TEntity> as an IList<TInterface> over the same list, so reads, inserts,
 * replacements and removals through the interface act directly on the mapped list and keep its
 * order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An entity's list of child entities seen as a list of their interface.
    /// </summary>
    public class InterfaceList<TInterface, TEntity> : IList<TInterface>
        where TEntity : class, TInterface
    {
        private readonly List<TEntity> _items;

        public InterfaceList(List<TEntity> items)
        {
            _items = items;
        }

        public TInterface this[int index]
        {
            get { return _items[index]; }
            // Setting, adding or inserting a value that is not a TEntity throws
            // InvalidCastException.
            set { _items[index] = (TEntity)value; }
        }

        public int Count => _items.Count;

        public bool IsReadOnly => false;

        public void Add(TInterface item) => _items.Add((TEntity)item);

        public void Clear() => _items.Clear();

        /// <summary>
        /// Contains, IndexOf and Remove test the type first, so an item of another type gives false
        /// or -1 rather than throwing.
        /// </summary>
        public bool Contains(TInterface item) => item is TEntity entity && _items.Contains(entity);

        /// <summary>
        /// The items go into a temporary list first; if the array has too little room from
        /// arrayIndex, List.CopyTo throws ArgumentException and nothing is written.
        /// </summary>
        public void CopyTo(TInterface[] array, int arrayIndex) => _items.Cast<TInterface>().ToList().CopyTo(array, arrayIndex);

        public IEnumerator<TInterface> GetEnumerator() => _items.Cast<TInterface>().GetEnumerator();

        public int IndexOf(TInterface item) => item is TEntity entity ? _items.IndexOf(entity) : -1;

        public void Insert(int index, TInterface item) => _items.Insert(index, (TEntity)item);

        public bool Remove(TInterface item) => item is TEntity entity && _items.Remove(entity);

        public void RemoveAt(int index) => _items.RemoveAt(index);

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
