using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A template that CashReceiptEvent transactions are made from.
    /// </summary>
    public interface ICashReceiptEventTemplate : IBusinessEventTemplate
    {
        IMutableAmount Amount { get; }

        IList<ICashReceiptEventLineTemplate> Lines { get; }
    }
}
