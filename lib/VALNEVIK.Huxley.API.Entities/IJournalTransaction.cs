using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>A posted journal transaction: balanced debit and credit lines of one business event.</summary>
    public interface IJournalTransaction : IAggregateRoot
    {
        int Id { get; }

        DateTime? DateOccurred { get; set; }

        string Description { get; set; }

        string EventIdentifier { get; set; }

        SourceJournalType SourceJournalType { get; set; }

        /// <summary>The same as SourceJournalType.</summary>
        SourceJournalType JournalType { get; }

        IList<IJournalLine> JournalLines { get; }

        int? BusinessEventId { get; }

        int? ForeignCurrencyId { get; set; }

        bool Is13Period { get; set; }

        bool IsPostedToAccounts { get; }

        /// <summary>The debits less the credits of the lines (zero when the transaction balances).</summary>
        IAmount Balance { get; }
    }
}
