/*
 * Matches a record by its own ShippingMethodId; a missing or null value never matches, and lines
 * are not searched.
 */
using VALNEVIK.Huxley.BusinessLayer.Queries;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.SaleQuote
{
    /// <summary>
    /// The records with the shippingmethod.
    /// </summary>
    public class SaleQuoteShippingMethodIdCriterion : PropertyCriterion
    {
        public SaleQuoteShippingMethodIdCriterion(int shippingMethodId)
            : base("ShippingMethodId", shippingMethodId, false)
        {
        }
    }
}
