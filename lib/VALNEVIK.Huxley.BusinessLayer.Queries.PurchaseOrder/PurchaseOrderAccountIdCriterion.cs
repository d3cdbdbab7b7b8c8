using VALNEVIK.Huxley.BusinessLayer.Queries;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.PurchaseOrder
{
    /// <summary>
    /// The records with the account (on the record or one of its lines).
    /// </summary>
    public class PurchaseOrderAccountIdCriterion : PropertyCriterion
    {
        public PurchaseOrderAccountIdCriterion(int accountId)
            : base("AccountId", accountId, true)
        {
        }
    }
}
