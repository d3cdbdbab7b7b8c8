using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IBusinessDocument : IBusinessObject
    {
        DateTime DateOccurred { get; }

        /// <summary>The document's number.</summary>
        string EventId { get; set; }

        /// <summary>The document's foreign currency (none for the local currency).</summary>
        int? ForeignCurrencyId { get; }
    }
}
