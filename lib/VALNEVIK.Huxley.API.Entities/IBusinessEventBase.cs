using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Enums;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>What every business event (sale, purchase, payment, transfer...) has.</summary>
    public interface IBusinessEventBase : IAggregateRoot, IBusinessDocument
    {
        int Id { get; }

        new string EventId { get; set; }

        new DateTime DateOccurred { get; set; }

        string Memo { get; set; }

        bool IsReversal { get; }

        bool IsNew { get; }

        int? SourceTemplateId { get; set; }

        /// <summary>The kind of the event (sale, purchase, journal...).</summary>
        BusinessEventOfType BusinessEventType { get; }

        /// <summary>The event of the same kind that this event is connected to.</summary>
        int? ConnectedBusinessEventId { get; }

        /// <summary>The event that this event reverses.</summary>
        int? ReversalBusinessEventId { get; }

        /// <summary>The code of the foreign currency (none for the local currency).</summary>
        string ForeignCurrencyCode { get; }

        decimal? CurrencyExchangeRate { get; }

        int? CategoryId { get; }
    }
}
