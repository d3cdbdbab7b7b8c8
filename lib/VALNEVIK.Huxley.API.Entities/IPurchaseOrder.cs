using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A purchase order.
    /// </summary>
    public interface IPurchaseOrder : IAggregateRoot
    {
        int Id { get; }

        IMutableAmount Amount { get; }

        IMutableAmount EffectiveTaxAmount { get; }
    }
}
