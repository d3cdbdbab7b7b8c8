using VALNEVIK.Huxley.BusinessLayer.Queries;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.SaleOrder
{
    /// <summary>
    /// The records with the account (on the record or one of its lines).
    /// </summary>
    public class SaleOrderAccountIdCriterion : PropertyCriterion
    {
        public SaleOrderAccountIdCriterion(int accountId)
            : base("AccountId", accountId, true)
        {
        }
    }
}
