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

        /// <summary>
        /// The tax that changes what is paid for the line: the components' tax, less what is withheld, leaving out
        /// tax settled after the event. Line amount plus effective tax is the tax inclusive amount.
        /// </summary>
        IAmount EffectiveTaxAmount { get; }

        decimal EffectiveTaxAmountForeign { get; }
    }
}
