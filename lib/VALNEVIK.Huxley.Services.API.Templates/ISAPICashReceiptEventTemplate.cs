using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Templates
{
    /// <summary>
    /// The service side of CashReceiptEventTemplate.
    /// </summary>
    public interface ISAPICashReceiptEventTemplate : ICashReceiptEventTemplate, ICloneable<ISAPICashReceiptEventTemplate>
    {
        /// <summary>
        /// The bank account the template's transactions use.
        /// </summary>
        int? AccountId { get; set; }

        int? CategoryId { get; set; }

        /// <summary>
        /// The screen settings the receipts made from the template start with.
        /// </summary>
        IDictionary<string, PropertyObject> Properties { get; }
    }
}
