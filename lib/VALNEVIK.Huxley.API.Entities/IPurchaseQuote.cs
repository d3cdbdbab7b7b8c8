using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A purchase quote.
    /// </summary>
    public interface IPurchaseQuote : IAggregateRoot
    {
        int Id { get; }

        IMutableAmount Amount { get; }

        IMutableAmount EffectiveTaxAmount { get; }
    }
}
