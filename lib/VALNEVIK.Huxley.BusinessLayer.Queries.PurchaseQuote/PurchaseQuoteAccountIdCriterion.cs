using VALNEVIK.Huxley.BusinessLayer.Queries;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.PurchaseQuote
{
    /// <summary>
    /// The records with the account (on the record or one of its lines).
    /// </summary>
    public class PurchaseQuoteAccountIdCriterion : PropertyCriterion
    {
        public PurchaseQuoteAccountIdCriterion(int accountId)
            : base("AccountId", accountId, true)
        {
        }
    }
}
