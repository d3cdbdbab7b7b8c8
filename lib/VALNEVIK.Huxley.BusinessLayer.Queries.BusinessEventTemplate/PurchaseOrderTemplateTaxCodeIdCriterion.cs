using VALNEVIK.Huxley.BusinessLayer.Queries;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEventTemplate
{
    /// <summary>
    /// The records with the taxcode (on the record or one of its lines).
    /// </summary>
    public class PurchaseOrderTemplateTaxCodeIdCriterion : PropertyCriterion
    {
        public PurchaseOrderTemplateTaxCodeIdCriterion(int taxCodeId)
            : base("TaxCodeId", taxCodeId, true)
        {
        }
    }
}
