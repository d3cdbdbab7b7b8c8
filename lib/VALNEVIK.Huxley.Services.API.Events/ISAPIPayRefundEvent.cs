/*
 * Adds a category and a deposit flag to the customer refund, plus cloning.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Events;

namespace VALNEVIK.Huxley.Services.API.Events
{
    /// <summary>The service side of PayRefundEvent.</summary>
    public interface ISAPIPayRefundEvent : IPayRefundEvent, ISAPIBaseTransferEvent, ICloneable<ISAPIPayRefundEvent>
    {
        /// <summary>
        /// The category is optional, so null means none.
        /// </summary>
        int? CategoryId { get; set; }

        bool IsDeposited { get; set; }
    }
}
