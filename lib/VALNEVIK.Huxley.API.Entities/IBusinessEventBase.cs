using System;
using VALNEVIK.Huxley.API.Core;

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
    }
}
