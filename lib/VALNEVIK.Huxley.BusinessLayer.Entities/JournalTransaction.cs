using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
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

        public int? BusinessEventID { get; set; }

        [ForeignKey(nameof(BusinessEventID))]
        public BusinessEvent BusinessEvent { get; set; }

        IBusinessEventBase ISAPIJournalTransaction.BusinessEvent
        {
            get { return BusinessEvent; }
            set { BusinessEvent = (BusinessEvent)value; }
        }

        [InverseProperty(nameof(Entities.JournalLine.JournalTransaction))]
        public List<JournalLine> JournalLine { get; set; } = new List<JournalLine>();

        [NotMapped]
        public IList<IJournalLine> JournalLines
        {
            get { return _journalLines ?? (_journalLines = JournalLine.Cast<IJournalLine>().ToList()); }
        }

        public ISAPIJournalTransaction Clone()
        {
            return CloneAs<ISAPIJournalTransaction>();
        }
    }
}
