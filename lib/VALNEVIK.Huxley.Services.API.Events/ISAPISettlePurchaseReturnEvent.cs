/*
 * Adds an optional category and cloning to the debit settlement.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Events
{
    /// <summary>The service side of SettlePurchaseReturnEvent.</summary>
    public interface ISAPISettlePurchaseReturnEvent : ISettlePurchaseReturnEvent, ISAPIBaseTransferEvent, ICloneable<ISAPISettlePurchaseReturnEvent>
    {
        /// <summary>
        /// Null means no category.
        /// </summary>
        int? CategoryId { get; set; }
    }
}
