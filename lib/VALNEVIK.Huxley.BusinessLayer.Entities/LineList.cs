using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An event's lines seen through their API interface, kept in the event's stored line collection in line order:
    /// a line added, replaced or removed here is added to or removed from the stored lines, which are numbered anew.
    /// </summary>
    internal sealed class LineList<TItem, TLine> : Collection<TItem> where TLine : class, TItem
    {
        private readonly Func<List<TLine>> _stored;
        private readonly Action<TLine, int> _number;

        public LineList(Func<List<TLine>> stored, Func<TLine, int> number, Action<TLine, int> renumber)
            : base(stored().OrderBy(number).Cast<TItem>().ToList())
        {
            _stored = stored;
            _number = renumber;
        }

        protected override void InsertItem(int index, TItem item)
        {
            base.InsertItem(index, item);
            _stored().Add((TLine)item);
            Renumber();
        }

        protected override void RemoveItem(int index)
        {
            _stored().Remove((TLine)this[index]);
            base.RemoveItem(index);
            Renumber();
        }

        protected override void SetItem(int index, TItem item)
        {
            _stored().Remove((TLine)this[index]);
            base.SetItem(index, item);
            _stored().Add((TLine)item);
            Renumber();
        }

        protected override void ClearItems()
        {
            _stored().Clear();
            base.ClearItems();
        }

        private void Renumber()
        {
            for (var i = 0; i < Count; i++)
            {
                _number((TLine)this[i], i);
            }
        }
    }
}
