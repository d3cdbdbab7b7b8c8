/*
 * Adds to the sale template nullable links to a category, a shipping method, a salesperson and a
 * referral source, plus cloning.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Events
{
    /// <summary>
    /// The service side of SaleEventTemplate.
    /// </summary>
    public interface ISAPISaleEventTemplate : ISaleEventTemplate, ICloneable<ISAPISaleEventTemplate>
    {
        /// <summary>
        /// Null means no category.
        /// </summary>
        int? CategoryId { get; set; }

        int? ShippingMethodId { get; set; }

        int? SalesPersonId { get; set; }

        int? ReferralSourceId { get; set; }
    }
}
