using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// The tax of one line under one tax code, as a component per (child) tax code.
    /// </summary>
    public interface ITaxTransaction : IDomainObject
    {
        int Id { get; }

        int TaxCodeId { get; set; }

        bool IsCollected { get; set; }

        DateTime Date { get; set; }

        IEnumerable<ITaxTransactionComponent> Component { get; }

        IMutableAmount EffectiveTaxAmount { get; }

        decimal EffectiveTaxAmountForeign { get; }
    }
}
