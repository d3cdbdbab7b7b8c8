using VALNEVIK.Huxley.API.Entities;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.TimeBilling
{
    /// <summary>
    /// An activity slip transaction: time or activity billed on a sale.
    /// </summary>
    public interface IActivitySlipTransaction : IAggregateRoot
    {
        int Id { get; }

        /// <summary>The customer card that the time or activity is billed to.</summary>
        int? CustomerId { get; set; }

        IList<IActivitySlipTransactionLine> Lines { get; }

        global::System.DateTime? ActivitySlipTransactionDate { get; set; }

        string Memo { get; set; }
    }
}
