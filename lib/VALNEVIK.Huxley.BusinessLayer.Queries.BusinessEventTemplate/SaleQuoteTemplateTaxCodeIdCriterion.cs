using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Queries;
using VALNEVIK.Huxley.Services.API.Templates;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEventTemplate
{
    /// <summary>
    /// The records with the taxcode (on the record or one of its lines).
    /// </summary>
    public class SaleQuoteTemplateTaxCodeIdCriterion : PropertyCriterion, ISaleQuoteTemplateCriterion
    {
        public SaleQuoteTemplateTaxCodeIdCriterion(int taxCodeId)
            : base("TaxCodeId", taxCodeId, true)
        {
        }

        bool IQueryCriterion<ISAPISaleQuoteTemplate>.IsMatch(IDataSession ds, ISAPISaleQuoteTemplate item)
        {
            return IsMatch(ds, item);
        }
    }
}
