/*
 * Matches sale quote templates on ShippingMethodId and can be passed wherever a sale quote
 * template criterion is needed.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Queries;
using VALNEVIK.Huxley.Services.API.Templates;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEventTemplate
{
    /// <summary>
    /// The records with the shippingmethod.
    /// </summary>
    public class SaleQuoteTemplateShippingMethodIdCriterion : PropertyCriterion, ISaleQuoteTemplateCriterion
    {
        /// <summary>
        /// Third argument is false, unlike the job, tax code and account criteria.
        /// </summary>
        public SaleQuoteTemplateShippingMethodIdCriterion(int shippingMethodId)
            : base("ShippingMethodId", shippingMethodId, false)
        {
        }

        /// <summary>
        /// Routes the typed interface check to the inherited property comparison.
        /// </summary>
        bool IQueryCriterion<ISAPISaleQuoteTemplate>.IsMatch(IDataSession ds, ISAPISaleQuoteTemplate item)
        {
            // Unqualified IsMatch binds to the inherited member, not to this explicit
            // implementation, so the call does not recurse.
            return IsMatch(ds, item);
        }
    }
}
