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
    }
}
