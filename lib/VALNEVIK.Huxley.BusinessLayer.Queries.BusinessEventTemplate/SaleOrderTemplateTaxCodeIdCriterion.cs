using VALNEVIK.Huxley.BusinessLayer.Queries;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEventTemplate
{
    /// <summary>
    /// The records with the taxcode (on the record or one of its lines).
    /// </summary>
    public class SaleOrderTemplateTaxCodeIdCriterion : PropertyCriterion
    {
        public SaleOrderTemplateTaxCodeIdCriterion(int taxCodeId)
            : base("TaxCodeId", taxCodeId, true)
        {
        }
    }
}
