using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A move of units of items between locations: units out of one location and into another (no journal).</summary>
    public class InventoryMoveEvent : BusinessEvent, ISAPIInventoryMoveEvent, IInventoryBasedEvent
    {
        private LineList _lines;

        [IncludeWithParent]
        [InverseProperty(nameof(InventoryMoveEventLine.InventoryMoveEvent))]
        public List<InventoryMoveEventLine> InventoryMoveEventLines { get; set; } = new List<InventoryMoveEventLine>();

        /// <summary>The lines in their order; a line added here is stored with the adjustment.</summary>
        [NotMapped]
        public IList<IInventoryMoveEventLine> Lines => _lines ?? (_lines = new LineList(this));

        [NotMapped]
        public int? InventoryReversalBusinessEventId => IsReversal ? ReversalBusinessEventId : null;

        [NotMapped]
        public DateTime InventoryDateOccurred => DateOccurred;

        /// <summary>The number, category and memo the inventory event rules check.</summary>
        [NotMapped]
        public string InventoryEventId => EventId;

        [NotMapped]
        public int? InventoryCategoryId => (int?)null;

        [NotMapped]
        public string InventoryMemo => Memo;

        [NotMapped]
        public IEnumerable<IInventoryBasedEventLine> InventoryEventLines => InventoryMoveEventLines;

        /// <summary>The reversal moves the units back.</summary>
        public override void Reverse()
        {
            base.Reverse();
            foreach (var line in InventoryMoveEventLines)
            {
                line.UnitCount = -line.UnitCount;
            }
        }

        public override EntityBase Duplicate()
        {
            var copy = (InventoryMoveEvent)base.Duplicate();
            copy._lines = null;
            copy.InventoryMoveEventLines = InventoryMoveEventLines.OrderBy(l => l.LineNumber).Select(l => l.CloneLine()).ToList();
            return copy;
        }

        public ISAPIInventoryMoveEvent Clone()
        {
            var copy = (InventoryMoveEvent)MemberwiseClone();
            copy._lines = null;
            copy.InventoryMoveEventLines = InventoryMoveEventLines.Select(l =>
            {
                var line = l.CloneLine();
                line.RecordID = l.RecordID;
                return line;
            }).ToList();
            return copy;
        }

        /// <summary>The lines seen through the API interface, kept in the stored collection in line order.</summary>
        private sealed class LineList : System.Collections.ObjectModel.Collection<IInventoryMoveEventLine>
        {
            private readonly InventoryMoveEvent _owner;

            public LineList(InventoryMoveEvent owner)
                : base(owner.InventoryMoveEventLines.OrderBy(l => l.LineNumber).Cast<IInventoryMoveEventLine>().ToList())
            {
                _owner = owner;
            }

            protected override void InsertItem(int index, IInventoryMoveEventLine item)
            {
                base.InsertItem(index, item);
                _owner.InventoryMoveEventLines.Add((InventoryMoveEventLine)item);
                Renumber();
            }

            protected override void RemoveItem(int index)
            {
                _owner.InventoryMoveEventLines.Remove((InventoryMoveEventLine)this[index]);
                base.RemoveItem(index);
                Renumber();
            }

            protected override void SetItem(int index, IInventoryMoveEventLine item)
            {
                _owner.InventoryMoveEventLines.Remove((InventoryMoveEventLine)this[index]);
                base.SetItem(index, item);
                _owner.InventoryMoveEventLines.Add((InventoryMoveEventLine)item);
                Renumber();
            }

            protected override void ClearItems()
            {
                _owner.InventoryMoveEventLines.Clear();
                base.ClearItems();
            }

            private void Renumber()
            {
                for (var i = 0; i < Count; i++)
                {
                    ((InventoryMoveEventLine)this[i]).LineNumber = i;
                }
            }
        }
    }
}
