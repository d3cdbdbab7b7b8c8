using System.Collections;
using System.Collections.Generic;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A list of entities seen as a list of one of their interfaces: what is added must be of the entity class.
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
            set { _items[index] = (TEntity)value; }
        }

        public int Count => _items.Count;

        public bool IsReadOnly => false;

        public void Add(TInterface item)
        {
            _items.Add((TEntity)item);
        }

        public void Clear()
        {
            _items.Clear();
        }

        public bool Contains(TInterface item)
        {
            return item is TEntity entity && _items.Contains(entity);
        }

        public void CopyTo(TInterface[] array, int arrayIndex)
        {
            for (var i = 0; i < _items.Count; i++)
            {
                array[arrayIndex + i] = _items[i];
            }
        }

        public IEnumerator<TInterface> GetEnumerator()
        {
            foreach (var item in _items)
            {
                yield return item;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int IndexOf(TInterface item)
        {
            return item is TEntity entity ? _items.IndexOf(entity) : -1;
        }

        public void Insert(int index, TInterface item)
        {
            _items.Insert(index, (TEntity)item);
        }

        public bool Remove(TInterface item)
        {
            return item is TEntity entity && _items.Remove(entity);
        }

        public void RemoveAt(int index)
        {
            _items.RemoveAt(index);
        }
    }
}
