/*
 * An inventory adjustment event whose lines are kept in InventoryAdjustmentEventLines; Lines shows
 * them through a LineCollection built once and cached in _lines, with each line's LineNumber read
 * and set through the two delegates. Reverse negates units and amounts of every line after the
 * base reversal. Duplicate makes a new event whose lines are detached copies in LineNumber order,
 * while Clone copies the event and keeps each line's RecordID. Both copies reset _lines so the
 * copy's Lines wraps the copy's own list, not the source's.
 */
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
        /// <summary>
        /// Built on the first read of Lines and tied to the list object present at that moment.
        /// </summary>
        private LineCollection<IInventoryAdjustmentEventLine, InventoryAdjustmentEventLine> _lines;

        public bool DateOccurredIs13Period { get; set; }

        public int? CategoryId { get; set; }

        public int? ReversedInventoryAdjustmentEventId { get; set; }

        public bool IsDeposited { get; set; }

        [IncludeWithParent]
        [InverseProperty(nameof(InventoryAdjustmentEventLine.InventoryAdjustmentEvent))]
        public List<InventoryAdjustmentEventLine> InventoryAdjustmentEventLines { get; set; } = new List<InventoryAdjustmentEventLine>();

        /// <summary>The lines in their order; a line added here is stored with the adjustment.</summary>
        [NotMapped]
        public IList<IInventoryAdjustmentEventLine> Lines => _lines ?? (_lines = new LineCollection<IInventoryAdjustmentEventLine, InventoryAdjustmentEventLine>(InventoryAdjustmentEventLines, l => l.LineNumber, (l, n) => l.LineNumber = n));

        /// <summary>
        /// The inventory view of the event uses the event's own category.
        /// </summary>
        [NotMapped]
        public int? InventoryCategoryId => CategoryId;

        [NotMapped]
        public IEnumerable<IInventoryBasedEventLine> InventoryEventLines => InventoryAdjustmentEventLines;

        /// <summary>The reversal takes the units and their amounts back.</summary>
        public override void Reverse()
        {
            base.Reverse();
            foreach (var line in InventoryAdjustmentEventLines)
            {
                // A line of 5 units at 50.00 becomes -5 units and -50.00; a null AmountForeign
                // stays null, since negating a null decimal? gives null.
                line.UnitCount = -line.UnitCount;
                line.AmountValue = -line.AmountValue;
                line.AmountForeign = -line.AmountForeign;
            }
        }

        public override EntityBase Duplicate()
        {
            var copy = (InventoryAdjustmentEvent)base.Duplicate();
            copy._lines = null;
            // Lines are put in LineNumber order and detached by CloneLine, so each comes with
            // RecordID 0 and no parent.
            copy.InventoryAdjustmentEventLines = InventoryAdjustmentEventLines.OrderBy(l => l.LineNumber).Select(l => l.CloneLine()).ToList();
            return copy;
        }

        public ISAPIInventoryAdjustmentEvent Clone()
        {
            // MemberwiseClone rather than base.Duplicate, so every field of the event, RecordID
            // included, is copied as it is.
            var copy = (InventoryAdjustmentEvent)MemberwiseClone();
            copy._lines = null;
            copy.InventoryAdjustmentEventLines = InventoryAdjustmentEventLines.Select(l =>
            {
                var line = l.CloneLine();
                // CloneLine resets RecordID, so it is restored here: the cloned lines keep their
                // stored ids and list order, though their parent links are cleared.
                line.RecordID = l.RecordID;
                return line;
            }).ToList();
            return copy;
        }
    }
}
