using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A sale quote.
    /// </summary>
    public interface ISaleQuote : IAggregateRoot
    {
        int Id { get; }

        IMutableAmount Amount { get; }

        IMutableAmount EffectiveTaxAmount { get; }
    }
}
