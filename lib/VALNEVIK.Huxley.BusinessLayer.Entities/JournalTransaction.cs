using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A journal transaction. JournalLine is the stored collection; JournalLines is the working list the
    /// services build (JournalTransactionService.OnBeforeSave moves new lines into JournalLine).
    /// </summary>
    public class JournalTransaction : EntityBase, ISAPIJournalTransaction
    {
        private List<IJournalLine> _journalLines;

        public DateTime? DateOccurred { get; set; }

        public string Description { get; set; }

        public string EventIdentifier { get; set; }

        public SourceJournalType SourceJournalType { get; set; }

        public JStatus EntryStatus { get; set; }

        [NotMapped]
        public SourceJournalType JournalType
        {
            get { return SourceJournalType; }
            set { SourceJournalType = value; }
        }

        public DateTime? DatePosted { get; set; }

        [NotMapped]
        public bool IsPostedToAccounts => DatePosted.HasValue;

        [NotMapped]
        public IAmount Balance => new ComputedAmount(() => JournalLines.Sum(l => l.IsCredit ? -l.Amount.Value : l.Amount.Value));

        public int? ForeignCurrencyId { get; set; }

        public string ForeignCurrencyCode { get; set; }

        public bool Is13Period { get; set; }

        public int? CardId { get; set; }

        public int AuditOperationType { get; set; }

        public int? GroupId { get; set; }

        public Guid SessionId { get; set; }

        public int UserId { get; set; }

        public DateTime AuditDateOccurred { get; set; }

        public byte[] RowHash { get; set; }

        public int? BusinessEventID { get; set; }

        [NotMapped]
        public int? BusinessEventId => BusinessEventID;

        [ForeignKey(nameof(BusinessEventID))]
        public BusinessEvent BusinessEvent { get; set; }

        IBusinessEventBase ISAPIJournalTransaction.BusinessEvent
        {
            get { return BusinessEvent; }
            set
            {
                BusinessEvent = (BusinessEvent)value;
                if (value == null)
                {
                    // Detaching a journal from its event clears the link itself, loaded or not.
                    BusinessEventID = null;
                }
                else if (!BusinessEvent.JournalTransactions.Contains(this))
                {
                    // The event carries its journals, so inserting the event inserts them too.
                    BusinessEvent.JournalTransactions.Add(this);
                }
            }
        }

        [InverseProperty(nameof(Entities.JournalLine.JournalTransaction))]
        public List<JournalLine> JournalLine { get; set; } = new List<JournalLine>();

        [NotMapped]
        public IList<IJournalLine> JournalLines
        {
            get { return _journalLines ?? (_journalLines = JournalLine.Cast<IJournalLine>().ToList()); }
        }

        /// <summary>
        /// Adds lines to the transaction after it was built: to the working list and to the stored lines.
        /// </summary>
        public void AttachJournalLines(IEnumerable<JournalLine> lines)
        {
            foreach (var line in lines)
            {
                JournalLines.Add(line);
                if (!JournalLine.Contains(line))
                {
                    JournalLine.Add(line);
                }
            }
        }

        /// <summary>
        /// An unsaved copy with copies of the lines (so that reversing the copy leaves the original alone).
        /// </summary>
        public override EntityBase Duplicate()
        {
            var copy = (JournalTransaction)base.Duplicate();
            copy._journalLines = null;
            copy.JournalLine = JournalLines.Cast<JournalLine>().Select(l => (JournalLine)l.Duplicate()).ToList();
            foreach (var line in copy.JournalLine)
            {
                line.JournalTransaction = copy;
                line.JournalTransactionID = null;
            }
            return copy;
        }

        public void Reverse()
        {
            foreach (var line in JournalLines)
            {
                line.IsCredit = !line.IsCredit;
            }
        }

        public ISAPIJournalTransaction Clone()
        {
            return CloneAs<ISAPIJournalTransaction>();
        }
    }
}
