using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A general journal entry: debit and credit lines that balance.</summary>
    public class GeneralAccountingEvent : BusinessEvent, ISAPIGeneralAccountingEvent
    {
        private LineList _lines;

        public bool IsSystem { get; set; }

        public bool DateOccurredIs13Period { get; set; }

        public int? ForeignCurrencyId { get; set; }

        [NotMapped]
        public bool IsForeignGeneralJournal => ForeignCurrencyId.HasValue;

        public string ForeignCurrencyCode { get; set; }

        public decimal? CurrencyExchangeRate { get; set; }

        public int? ReversedGeneralAccountingEventId { get; set; }

        public bool IsDeposited { get; set; }

        public int? CategoryId { get; set; }

        [InverseProperty(nameof(GeneralAccountingEventLine.GeneralAccountingEvent))]
        public List<GeneralAccountingEventLine> GeneralAccountingEventLines { get; set; } = new List<GeneralAccountingEventLine>();

        /// <summary>The lines in their order; a line added here is stored with the entry.</summary>
        [NotMapped]
        public IList<IGeneralAccountingEventLine> Lines => _lines ?? (_lines = new LineList(this));

        [NotMapped]
        public IDictionary<string, string> Properties { get; } = new Dictionary<string, string>();

        /// <summary>The reversal posts every line on the other side.</summary>
        public override void Reverse()
        {
            base.Reverse();
            foreach (var line in GeneralAccountingEventLines)
            {
                line.IsCredit = !line.IsCredit;
            }
        }

        public override EntityBase Duplicate()
        {
            var copy = (GeneralAccountingEvent)base.Duplicate();
            copy._lines = null;
            copy.GeneralAccountingEventLines = GeneralAccountingEventLines.OrderBy(l => l.LineNumber).Select(l => l.CloneLine()).ToList();
            return copy;
        }

        public ISAPIGeneralAccountingEvent Clone()
        {
            var copy = (GeneralAccountingEvent)MemberwiseClone();
            copy._lines = null;
            copy.GeneralAccountingEventLines = GeneralAccountingEventLines.Select(l =>
            {
                var line = l.CloneLine();
                line.RecordID = l.RecordID;
                line.TaxTransaction = l.TaxTransaction;
                return line;
            }).ToList();
            return copy;
        }

        /// <summary>The lines seen through the API interface, kept in the stored collection in line order.</summary>
        private sealed class LineList : System.Collections.ObjectModel.Collection<IGeneralAccountingEventLine>
        {
            private readonly GeneralAccountingEvent _owner;

            public LineList(GeneralAccountingEvent owner)
                : base(owner.GeneralAccountingEventLines.OrderBy(l => l.LineNumber).Cast<IGeneralAccountingEventLine>().ToList())
            {
                _owner = owner;
            }

            protected override void InsertItem(int index, IGeneralAccountingEventLine item)
            {
                base.InsertItem(index, item);
                _owner.GeneralAccountingEventLines.Add((GeneralAccountingEventLine)item);
                Renumber();
            }

            protected override void RemoveItem(int index)
            {
                _owner.GeneralAccountingEventLines.Remove((GeneralAccountingEventLine)this[index]);
                base.RemoveItem(index);
                Renumber();
            }

            protected override void SetItem(int index, IGeneralAccountingEventLine item)
            {
                _owner.GeneralAccountingEventLines.Remove((GeneralAccountingEventLine)this[index]);
                base.SetItem(index, item);
                _owner.GeneralAccountingEventLines.Add((GeneralAccountingEventLine)item);
                Renumber();
            }

            protected override void ClearItems()
            {
                _owner.GeneralAccountingEventLines.Clear();
                base.ClearItems();
            }

            private void Renumber()
            {
                for (var i = 0; i < Count; i++)
                {
                    ((GeneralAccountingEventLine)this[i]).LineNumber = i;
                }
            }
        }
    }
}
