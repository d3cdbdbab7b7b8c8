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
        private LineList _lines;

        public bool DateOccurredIs13Period { get; set; }

        public int? CategoryId { get; set; }

        public int? ReversedBuildItemEventId { get; set; }

        public bool IsDeposited { get; set; }

        [IncludeWithParent]
        [InverseProperty(nameof(BuildItemEventLine.BuildItemEvent))]
        public List<BuildItemEventLine> BuildItemEventLines { get; set; } = new List<BuildItemEventLine>();

        /// <summary>The lines in their order; a line added here is stored with the build.</summary>
        [NotMapped]
        public IList<IBuildItemEventLine> Lines => _lines ?? (_lines = new LineList(this));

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
        public IEnumerable<IInventoryBasedEventLine> InventoryEventLines => BuildItemEventLines;

        /// <summary>The reversal takes the units and their amounts back.</summary>
        public override void Reverse()
        {
            base.Reverse();
            foreach (var line in BuildItemEventLines)
            {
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
            MarkLoaded();
            LoadedValues.Remember(this);
        }

        public override EntityBase Duplicate()
        {
            var copy = (BuildItemEvent)base.Duplicate();
            copy._lines = null;
            copy.BuildItemEventLines = BuildItemEventLines.OrderBy(l => l.LineNumber).Select(l => l.CloneLine()).ToList();
            return copy;
        }

        public ISAPIBuildItemEvent Clone()
        {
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

        /// <summary>The lines seen through the API interface, kept in the stored collection in line order.</summary>
        private sealed class LineList : System.Collections.ObjectModel.Collection<IBuildItemEventLine>
        {
            private readonly BuildItemEvent _owner;

            public LineList(BuildItemEvent owner)
                : base(owner.BuildItemEventLines.OrderBy(l => l.LineNumber).Cast<IBuildItemEventLine>().ToList())
            {
                _owner = owner;
            }

            protected override void InsertItem(int index, IBuildItemEventLine item)
            {
                base.InsertItem(index, item);
                _owner.BuildItemEventLines.Add((BuildItemEventLine)item);
                Renumber();
            }

            protected override void RemoveItem(int index)
            {
                _owner.BuildItemEventLines.Remove((BuildItemEventLine)this[index]);
                base.RemoveItem(index);
                Renumber();
            }

            protected override void SetItem(int index, IBuildItemEventLine item)
            {
                _owner.BuildItemEventLines.Remove((BuildItemEventLine)this[index]);
                base.SetItem(index, item);
                _owner.BuildItemEventLines.Add((BuildItemEventLine)item);
                Renumber();
            }

            protected override void ClearItems()
            {
                _owner.BuildItemEventLines.Clear();
                base.ClearItems();
            }

            private void Renumber()
            {
                for (var i = 0; i < Count; i++)
                {
                    ((BuildItemEventLine)this[i]).LineNumber = i;
                }
            }
        }
    }
}
