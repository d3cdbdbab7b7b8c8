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
    /// <summary>An inventory adjustment: units of items in or out of stock at a cost, posted against the lines' accounts.</summary>
    public class InventoryAdjustmentEvent : BusinessEvent, ISAPIInventoryAdjustmentEvent, IInventoryBasedEvent
    {
        private LineList _lines;

        public bool DateOccurredIs13Period { get; set; }

        public int? CategoryId { get; set; }

        public int? ReversedInventoryAdjustmentEventId { get; set; }

        public bool IsDeposited { get; set; }

        [IncludeWithParent]
        [InverseProperty(nameof(InventoryAdjustmentEventLine.InventoryAdjustmentEvent))]
        public List<InventoryAdjustmentEventLine> InventoryAdjustmentEventLines { get; set; } = new List<InventoryAdjustmentEventLine>();

        /// <summary>The lines in their order; a line added here is stored with the adjustment.</summary>
        [NotMapped]
        public IList<IInventoryAdjustmentEventLine> Lines => _lines ?? (_lines = new LineList(this));

        [NotMapped]
        public int? InventoryReversalBusinessEventId => IsReversal ? ReversalBusinessEventId : null;

        [NotMapped]
        public DateTime InventoryDateOccurred => DateOccurred;

        /// <summary>The number, category and memo the inventory event rules check.</summary>
        [NotMapped]
        public string InventoryEventId => EventId;

        [NotMapped]
        public int? InventoryCategoryId => CategoryId;

        [NotMapped]
        public string InventoryMemo => Memo;

        [NotMapped]
        public IEnumerable<IInventoryBasedEventLine> InventoryEventLines => InventoryAdjustmentEventLines;

        /// <summary>The reversal takes the units and their amounts back.</summary>
        public override void Reverse()
        {
            base.Reverse();
            foreach (var line in InventoryAdjustmentEventLines)
            {
                line.UnitCount = -line.UnitCount;
                line.AmountValue = -line.AmountValue;
                line.AmountForeign = -line.AmountForeign;
            }
        }

        public override EntityBase Duplicate()
        {
            var copy = (InventoryAdjustmentEvent)base.Duplicate();
            copy._lines = null;
            copy.InventoryAdjustmentEventLines = InventoryAdjustmentEventLines.OrderBy(l => l.LineNumber).Select(l => l.CloneLine()).ToList();
            return copy;
        }

        public ISAPIInventoryAdjustmentEvent Clone()
        {
            var copy = (InventoryAdjustmentEvent)MemberwiseClone();
            copy._lines = null;
            copy.InventoryAdjustmentEventLines = InventoryAdjustmentEventLines.Select(l =>
            {
                var line = l.CloneLine();
                line.RecordID = l.RecordID;
                return line;
            }).ToList();
            return copy;
        }

        /// <summary>The lines seen through the API interface, kept in the stored collection in line order.</summary>
        private sealed class LineList : System.Collections.ObjectModel.Collection<IInventoryAdjustmentEventLine>
        {
            private readonly InventoryAdjustmentEvent _owner;

            public LineList(InventoryAdjustmentEvent owner)
                : base(owner.InventoryAdjustmentEventLines.OrderBy(l => l.LineNumber).Cast<IInventoryAdjustmentEventLine>().ToList())
            {
                _owner = owner;
            }

            protected override void InsertItem(int index, IInventoryAdjustmentEventLine item)
            {
                base.InsertItem(index, item);
                _owner.InventoryAdjustmentEventLines.Add((InventoryAdjustmentEventLine)item);
                Renumber();
            }

            protected override void RemoveItem(int index)
            {
                _owner.InventoryAdjustmentEventLines.Remove((InventoryAdjustmentEventLine)this[index]);
                base.RemoveItem(index);
                Renumber();
            }

            protected override void SetItem(int index, IInventoryAdjustmentEventLine item)
            {
                _owner.InventoryAdjustmentEventLines.Remove((InventoryAdjustmentEventLine)this[index]);
                base.SetItem(index, item);
                _owner.InventoryAdjustmentEventLines.Add((InventoryAdjustmentEventLine)item);
                Renumber();
            }

            protected override void ClearItems()
            {
                _owner.InventoryAdjustmentEventLines.Clear();
                base.ClearItems();
            }

            private void Renumber()
            {
                for (var i = 0; i < Count; i++)
                {
                    ((InventoryAdjustmentEventLine)this[i]).LineNumber = i;
                }
            }
        }
    }
}
