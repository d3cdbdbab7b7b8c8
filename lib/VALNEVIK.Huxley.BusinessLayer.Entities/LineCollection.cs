using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An event's lines seen through their API interface, in line order: a line added or removed here is added to
    /// or removed from the stored collection, and the lines are numbered in their order.
    /// </summary>
    public sealed class LineCollection<TInterface, TLine> : Collection<TInterface>
        where TLine : class, TInterface
    {
        private readonly List<TLine> _store;
        private readonly Action<TLine, int> _setNumber;

        public LineCollection(List<TLine> store, Func<TLine, int> getNumber, Action<TLine, int> setNumber)
            : base(store.OrderBy(getNumber).Cast<TInterface>().ToList())
        {
            _store = store;
            _setNumber = setNumber;
        }

        protected override void InsertItem(int index, TInterface item)
        {
            base.InsertItem(index, item);
            _store.Add((TLine)(object)item);
            Renumber();
        }

        protected override void RemoveItem(int index)
        {
            _store.Remove((TLine)(object)this[index]);
            base.RemoveItem(index);
            Renumber();
        }

        protected override void SetItem(int index, TInterface item)
        {
            _store.Remove((TLine)(object)this[index]);
            base.SetItem(index, item);
            _store.Add((TLine)(object)item);
            Renumber();
        }

        protected override void ClearItems()
        {
            _store.Clear();
            base.ClearItems();
        }

        private void Renumber()
        {
            for (var i = 0; i < Count; i++)
            {
                _setNumber((TLine)(object)this[i], i);
            }
        }
    }
}
