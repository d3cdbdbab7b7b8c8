/*
 * Filters purchases on ShippingMethodId, handing the name, the id and false to PropertyCriterion,
 * which does the comparison.
 */
using VALNEVIK.Huxley.BusinessLayer.Queries;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent
{
    /// <summary>The purchases shipped by the shipping method.</summary>
    public class PurchaseShippingMethodIdCriterion : PropertyCriterion
    {
        public PurchaseShippingMethodIdCriterion(int shippingMethodId)
            : base("ShippingMethodId", shippingMethodId, false)
        {
        }
    }
}
