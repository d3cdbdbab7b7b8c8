using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    public interface ISAPIJournalTransaction : IJournalTransaction, ICloneable<ISAPIJournalTransaction>
    {
        string ForeignCurrencyCode { get; set; }

        IBusinessEventBase BusinessEvent { get; set; }

        int? BusinessEventID { get; set; }

        JStatus EntryStatus { get; set; }

        /// <summary>
        /// The card (customer, supplier, employee) of the transaction's event, if any.
        /// </summary>
        int? CardId { get; set; }

        new SourceJournalType JournalType { get; set; }

        DateTime? DatePosted { get; set; }

        int AuditOperationType { get; set; }

        int? GroupId { get; set; }

        Guid SessionId { get; set; }

        int UserId { get; set; }

        DateTime AuditDateOccurred { get; set; }

        byte[] RowHash { get; set; }

        /// <summary>
        /// Turns the transaction into its reversal: every debit becomes a credit and every credit a debit.
        /// </summary>
        void Reverse();
    }
}
