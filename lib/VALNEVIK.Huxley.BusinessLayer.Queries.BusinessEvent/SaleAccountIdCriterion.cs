using VALNEVIK.Huxley.BusinessLayer.Queries;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent
{
    /// <summary>The sales that post to the account, on the sale or on one of its lines.</summary>
    public class SaleAccountIdCriterion : PropertyCriterion
    {
        public SaleAccountIdCriterion(int accountId)
            : base("AccountId", accountId, true)
        {
        }
    }
}
