using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A sale order.
    /// </summary>
    public interface ISaleOrder : IAggregateRoot
    {
        int Id { get; }

        IMutableAmount Amount { get; }

        IMutableAmount EffectiveTaxAmount { get; }
    }
}
