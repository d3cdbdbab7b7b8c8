using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A list of an entity's mapped children seen through their interface: what is added must be one of the
    /// entity's own classes.
    /// </summary>
    public class InterfaceList<TInterface, TEntity> : IList<TInterface>
        where TEntity : TInterface
    {
        private readonly IList<TEntity> items;

        public InterfaceList(IList<TEntity> items)
        {
            this.items = items;
        }

        public TInterface this[int index]
        {
            get { return items[index]; }
            set { items[index] = (TEntity)value; }
        }

        public int Count => items.Count;

        public bool IsReadOnly => false;

        public void Add(TInterface item) => items.Add((TEntity)item);

        public void Clear() => items.Clear();

        public bool Contains(TInterface item) => item is TEntity entity && items.Contains(entity);

        public void CopyTo(TInterface[] array, int arrayIndex)
        {
            foreach (var item in items)
            {
                array[arrayIndex++] = item;
            }
        }

        public IEnumerator<TInterface> GetEnumerator() => items.Cast<TInterface>().GetEnumerator();

        public int IndexOf(TInterface item) => item is TEntity entity ? items.IndexOf(entity) : -1;

        public void Insert(int index, TInterface item) => items.Insert(index, (TEntity)item);

        public bool Remove(TInterface item) => item is TEntity entity && items.Remove(entity);

        public void RemoveAt(int index) => items.RemoveAt(index);

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
