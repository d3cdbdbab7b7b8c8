using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A template that GeneralAccountingEvent transactions are made from.
    /// </summary>
    public interface IGeneralAccountingEventTemplate : IBusinessEventTemplate
    {
        IList<IGeneralAccountingEventLineTemplate> Lines { get; }

        bool TaxInclusiveAmounts { get; set; }

        /// <summary>Whether the tax of the lines is tax collected (on sales) rather than paid (on purchases).</summary>
        bool IsCollected { get; set; }
    }
}
