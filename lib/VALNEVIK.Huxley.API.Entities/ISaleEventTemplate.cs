using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A template that SaleEvent transactions are made from.
    /// </summary>
    public interface ISaleEventTemplate : IBusinessEventTemplate
    {
        IMutableAmount Amount { get; }

        IList<ISaleEventLineTemplate> Lines { get; }

        bool TaxInclusiveAmounts { get; set; }

        int? CardId { get; set; }
    }
}
