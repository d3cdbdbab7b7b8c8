/*
 * Shows an entity's List<TEntity> as an ICollection<TInterface> without copying it, so every call
 * reads or changes the same list the entity maps. Items coming in through the interface are cast
 * to TEntity; items going out are returned as TInterface.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An entity's mapped list seen through one of the entity's interfaces: items added must be of the
    /// entity class.
    /// </summary>
    public class InterfaceCollection<TInterface, TEntity> : ICollection<TInterface>
        where TEntity : class, TInterface
    {
        /// <summary>
        /// Shared with the owning entity, not copied.
        /// </summary>
        private readonly List<TEntity> _items;

        public InterfaceCollection(List<TEntity> items)
        {
            _items = items;
        }

        public int Count => _items.Count;

        public bool IsReadOnly => false;

        public void Add(TInterface item)
        {
            // The cast throws InvalidCastException when the item is some other implementation of
            // TInterface.
            _items.Add((TEntity)item);
        }

        public void Clear()
        {
            _items.Clear();
        }

        public bool Contains(TInterface item)
        {
            // An item of another type can never be in the list, so Contains and Remove return
            // false for it instead of throwing.
            return item is TEntity entity && _items.Contains(entity);
        }

        public void CopyTo(TInterface[] array, int arrayIndex)
        {
            foreach (var item in _items)
            {
                // An array too short from arrayIndex stops with IndexOutOfRangeException after the
                // items that fit are written.
                array[arrayIndex++] = item;
            }
        }

        public bool Remove(TInterface item)
        {
            return item is TEntity entity && _items.Remove(entity);
        }

        public IEnumerator<TInterface> GetEnumerator()
        {
            return _items.Cast<TInterface>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
