/*
 * A general journal entry whose lines are the mapped GeneralAccountingEventLines list, also
 * exposed as Lines in line-number order. Reversal flips each line's side. Duplicate makes an
 * unsaved copy with fresh lines, while Clone keeps the ids of the entry and its lines.
 */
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
        /// <summary>
        /// Built once, on first access to Lines, around the list that GeneralAccountingEventLines
        /// held then; the copies below reset it so they wrap their own list.
        /// </summary>
        private LineCollection<IGeneralAccountingEventLine, GeneralAccountingEventLine> _lines;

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
        public IList<IGeneralAccountingEventLine> Lines => _lines ?? (_lines = new LineCollection<IGeneralAccountingEventLine, GeneralAccountingEventLine>(GeneralAccountingEventLines, l => l.LineNumber, (l, n) => l.LineNumber = n));

        /// <summary>
        /// Not mapped, and shared by reference with copies made by Duplicate or Clone.
        /// </summary>
        [NotMapped]
        public IDictionary<string, string> Properties { get; } = new Dictionary<string, string>();

        /// <summary>The reversal posts every line on the other side.</summary>
        public override void Reverse()
        {
            // The base reversal runs first, then each line switches side. For example, a debit of
            // 100 becomes a credit of 100, and reversing twice restores the sides.
            base.Reverse();
            foreach (var line in GeneralAccountingEventLines)
            {
                line.IsCredit = !line.IsCredit;
            }
        }

        public override EntityBase Duplicate()
        {
            var copy = (GeneralAccountingEvent)base.Duplicate();
            // Without this the copy's Lines would still wrap the original's line list.
            copy._lines = null;
            // The lines are copied in LineNumber order rather than list order.
            copy.GeneralAccountingEventLines = GeneralAccountingEventLines.OrderBy(l => l.LineNumber).Select(l => l.CloneLine()).ToList();
            return copy;
        }

        public ISAPIGeneralAccountingEvent Clone()
        {
            // Unlike Duplicate, this keeps the entry's RecordID.
            var copy = (GeneralAccountingEvent)MemberwiseClone();
            copy._lines = null;
            copy.GeneralAccountingEventLines = GeneralAccountingEventLines.Select(l =>
            {
                var line = l.CloneLine();
                // Each copied line keeps the original line's RecordID and tax transaction, and
                // list order is kept as it is.
                line.RecordID = l.RecordID;
                line.TaxTransaction = l.TaxTransaction;
                return line;
            }).ToList();
            return copy;
        }
    }
}
