/*
 * Matches a record by its own ShippingMethodId; a missing or null value never matches, and lines
 * are not searched.
 */
using VALNEVIK.Huxley.BusinessLayer.Queries;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.PurchaseOrder
{
    /// <summary>
    /// The records with the shippingmethod.
    /// </summary>
    public class PurchaseOrderShippingMethodIdCriterion : PropertyCriterion
    {
        public PurchaseOrderShippingMethodIdCriterion(int shippingMethodId)
            : base("ShippingMethodId", shippingMethodId, false)
        {
        }
    }
}
