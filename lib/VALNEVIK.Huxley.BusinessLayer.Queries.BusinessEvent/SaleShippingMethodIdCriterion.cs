/*
 * Filters sales on ShippingMethodId, handing the name, the id and false to PropertyCriterion,
 * which does the comparison.
 */
using VALNEVIK.Huxley.BusinessLayer.Queries;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent
{
    /// <summary>The sales sent by the shipping method.</summary>
    public class SaleShippingMethodIdCriterion : PropertyCriterion
    {
        public SaleShippingMethodIdCriterion(int shippingMethodId)
            : base("ShippingMethodId", shippingMethodId, false)
        {
        }
    }
}
