/*
 * Models a move of item units between locations as lines kept in InventoryMoveEventLines. Lines is
 * a wrapper over that list, made on first use and then cached, that numbers lines through
 * LineNumber. Reverse negates each line's unit count after the base reversal. Duplicate and Clone
 * both build a new line list and reset the cached wrapper, so the copy's Lines is rebuilt over its
 * own list instead of editing this event's lines.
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
    /// <summary>A move of units of items between locations: units out of one location and into another (no journal).</summary>
    public class InventoryMoveEvent : BusinessEvent, ISAPIInventoryMoveEvent, IInventoryBasedEvent
    {
        /// <summary>
        /// Stays bound to the list it was made with, so any code that replaces
        /// InventoryMoveEventLines must set this back to null.
        /// </summary>
        private LineCollection<IInventoryMoveEventLine, InventoryMoveEventLine> _lines;

        [IncludeWithParent]
        [InverseProperty(nameof(InventoryMoveEventLine.InventoryMoveEvent))]
        public List<InventoryMoveEventLine> InventoryMoveEventLines { get; set; } = new List<InventoryMoveEventLine>();

        /// <summary>The lines in their order; a line added here is stored with the adjustment.</summary>
        [NotMapped]
        public IList<IInventoryMoveEventLine> Lines => _lines ?? (_lines = new LineCollection<IInventoryMoveEventLine, InventoryMoveEventLine>(InventoryMoveEventLines, l => l.LineNumber, (l, n) => l.LineNumber = n));

        [NotMapped]
        public int? InventoryCategoryId => null;

        [NotMapped]
        public IEnumerable<IInventoryBasedEventLine> InventoryEventLines => InventoryMoveEventLines;

        /// <summary>The reversal moves the units back.</summary>
        public override void Reverse()
        {
            base.Reverse();
            foreach (var line in InventoryMoveEventLines)
            {
                // A line of 5 units becomes −5; reversing twice gives back the original counts.
                line.UnitCount = -line.UnitCount;
            }
        }

        public override EntityBase Duplicate()
        {
            var copy = (InventoryMoveEvent)base.Duplicate();
            // Reset so that the copy's Lines is built over the new line list made below, not over
            // a wrapper carried over from this event.
            copy._lines = null;
            // Copies are taken in LineNumber order, and unlike Clone no RecordID is set on them
            // here.
            copy.InventoryMoveEventLines = InventoryMoveEventLines.OrderBy(l => l.LineNumber).Select(l => l.CloneLine()).ToList();
            return copy;
        }

        public ISAPIInventoryMoveEvent Clone()
        {
            // MemberwiseClone copies the _lines reference, so without the reset below the clone's
            // Lines would still edit this event's list.
            var copy = (InventoryMoveEvent)MemberwiseClone();
            copy._lines = null;
            copy.InventoryMoveEventLines = InventoryMoveEventLines.Select(l =>
            {
                var line = l.CloneLine();
                // Unlike Duplicate, each line copy keeps the RecordID of its source line.
                line.RecordID = l.RecordID;
                return line;
            }).ToList();
            return copy;
        }
    }
}
