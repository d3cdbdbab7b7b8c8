/*
 * Matches records on ShippingMethodId, with the PropertyCriterion base doing the comparison.
 */
using VALNEVIK.Huxley.BusinessLayer.Queries;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEventTemplate
{
    /// <summary>
    /// The records with the shippingmethod.
    /// </summary>
    public class SaleEventTemplateShippingMethodIdCriterion : PropertyCriterion
    {
        /// <summary>
        /// Third argument is false, unlike the job, tax code and account criteria.
        /// </summary>
        public SaleEventTemplateShippingMethodIdCriterion(int shippingMethodId)
            : base("ShippingMethodId", shippingMethodId, false)
        {
        }
    }
}
