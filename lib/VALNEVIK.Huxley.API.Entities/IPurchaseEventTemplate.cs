using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A template that PurchaseEvent transactions are made from.
    /// </summary>
    public interface IPurchaseEventTemplate : IBusinessEventTemplate
    {
        IMutableAmount Amount { get; }

        IList<IPurchaseEventLineTemplate> Lines { get; }

        bool TaxInclusiveAmounts { get; set; }
    }
}
