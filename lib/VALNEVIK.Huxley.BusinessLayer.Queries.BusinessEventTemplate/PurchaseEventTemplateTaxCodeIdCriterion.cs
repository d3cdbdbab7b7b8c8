using VALNEVIK.Huxley.BusinessLayer.Queries;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEventTemplate
{
    /// <summary>
    /// The records with the taxcode (on the record or one of its lines).
    /// </summary>
    public class PurchaseEventTemplateTaxCodeIdCriterion : PropertyCriterion
    {
        public PurchaseEventTemplateTaxCodeIdCriterion(int taxCodeId)
            : base("TaxCodeId", taxCodeId, true)
        {
        }
    }
}
