/*
 * Adds to the purchase template nullable links to a card, a category and a shipping method, plus
 * cloning.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Events
{
    /// <summary>
    /// The service side of PurchaseEventTemplate.
    /// </summary>
    public interface ISAPIPurchaseEventTemplate : IPurchaseEventTemplate, ICloneable<ISAPIPurchaseEventTemplate>
    {
        /// <summary>
        /// Null means no card.
        /// </summary>
        int? CardId { get; set; }

        int? CategoryId { get; set; }

        int? ShippingMethodId { get; set; }
    }
}
