/*
 * Matches records on ShippingMethodId, with the PropertyCriterion base doing the comparison.
 */
using VALNEVIK.Huxley.BusinessLayer.Queries;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEventTemplate
{
    /// <summary>
    /// The records with the shippingmethod.
    /// </summary>
    public class PurchaseQuoteTemplateShippingMethodIdCriterion : PropertyCriterion
    {
        /// <summary>
        /// Third argument is false, unlike the job, tax code and account criteria.
        /// </summary>
        public PurchaseQuoteTemplateShippingMethodIdCriterion(int shippingMethodId)
            : base("ShippingMethodId", shippingMethodId, false)
        {
        }
    }
}
