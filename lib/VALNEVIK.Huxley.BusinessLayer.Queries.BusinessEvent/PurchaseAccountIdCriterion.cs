using VALNEVIK.Huxley.BusinessLayer.Queries;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent
{
    /// <summary>The purchases that post to the account, on the bill or on one of its lines.</summary>
    public class PurchaseAccountIdCriterion : PropertyCriterion
    {
        public PurchaseAccountIdCriterion(int accountId)
            : base("AccountId", accountId, true)
        {
        }
    }
}
