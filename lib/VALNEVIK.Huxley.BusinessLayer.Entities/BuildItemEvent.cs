/*
 * Models an auto-build event whose lines are kept in BuildItemEventLines and shown in line-number
 * order through Lines. Reverse first lets BusinessEvent mark the event as a reversal, then negates
 * each line's units and amounts. Duplicate copies the lines as new rows for a fresh event, while
 * Clone keeps their record ids. RememberLoadedValues and IsPropertyDirty work as a pair: the first
 * stores the read values and the date, the second compares against them.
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
    /// <summary>An auto-build: components taken out of stock (negative lines) and the built item put in (positive lines), at cost.</summary>
    public class BuildItemEvent : BusinessEvent, ISAPIBuildItemEvent, IInventoryBasedEvent
    {
        /// <summary>
        /// Built on first use over BuildItemEventLines. Any copy must clear it, otherwise the
        /// copy's Lines would still edit the original's list.
        /// </summary>
        private LineCollection<IBuildItemEventLine, BuildItemEventLine> _lines;

        public bool DateOccurredIs13Period { get; set; }

        public int? CategoryId { get; set; }

        public int? ReversedBuildItemEventId { get; set; }

        public bool IsDeposited { get; set; }

        [IncludeWithParent]
        [InverseProperty(nameof(BuildItemEventLine.BuildItemEvent))]
        public List<BuildItemEventLine> BuildItemEventLines { get; set; } = new List<BuildItemEventLine>();

        /// <summary>The lines in their order; a line added here is stored with the build.</summary>
        [NotMapped]
        public IList<IBuildItemEventLine> Lines => _lines ?? (_lines = new LineCollection<IBuildItemEventLine, BuildItemEventLine>(BuildItemEventLines, l => l.LineNumber, (l, n) => l.LineNumber = n));

        /// <summary>
        /// Exposes the event's own category to the inventory rules, which read it through
        /// IInventoryBasedEvent.
        /// </summary>
        [NotMapped]
        public int? InventoryCategoryId => CategoryId;

        [NotMapped]
        public IEnumerable<IInventoryBasedEventLine> InventoryEventLines => BuildItemEventLines;

        /// <summary>The reversal takes the units and their amounts back.</summary>
        public override void Reverse()
        {
            // BusinessEvent.Reverse sets IsReversal and points ReversalBusinessEventId at
            // DuplicatedFromId, so it only makes sense on a duplicate of the event being reversed.
            base.Reverse();
            foreach (var line in BuildItemEventLines)
            {
                // UnitAmount keeps its sign: with 3 units at 12.50 and an amount of 37.50, the
                // reversal holds -3 units at 12.50 and -37.50. A null AmountForeign stays null.
                line.UnitCount = -line.UnitCount;
                line.AmountValue = -line.AmountValue;
                line.AmountForeign = -line.AmountForeign;
            }
        }

        public bool IsPropertyDirty(string propertyName)
        {
            return LoadedValues.IsDirty(this, propertyName);
        }

        /// <summary>Remembers the values read from the file.</summary>
        public void RememberLoadedValues()
        {
            // MarkLoaded records the read date only the first time it is called, so a second call
            // keeps the first date.
            MarkLoaded();
            LoadedValues.Remember(this);
        }

        public override EntityBase Duplicate()
        {
            var copy = (BuildItemEvent)base.Duplicate();
            // The cached wrapper points at the source's list, so it is dropped here and Lines
            // rebuilds over the copy's list on next use.
            copy._lines = null;
            // Lines are copied in line-number order. CloneLine zeroes each record id and detaches
            // it from its parent, so they are saved as new rows of the copy.
            copy.BuildItemEventLines = BuildItemEventLines.OrderBy(l => l.LineNumber).Select(l => l.CloneLine()).ToList();
            return copy;
        }

        public ISAPIBuildItemEvent Clone()
        {
            // Unlike Duplicate, the clone keeps the event's record id and each line's, and leaves
            // the lines in list order rather than sorting them.
            var copy = (BuildItemEvent)MemberwiseClone();
            copy._lines = null;
            copy.BuildItemEventLines = BuildItemEventLines.Select(l =>
            {
                var line = l.CloneLine();
                line.RecordID = l.RecordID;
                return line;
            }).ToList();
            return copy;
        }
    }
}
