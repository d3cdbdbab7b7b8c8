using VALNEVIK.Huxley.BusinessLayer.Queries;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.SaleQuote
{
    /// <summary>
    /// The records with the account (on the record or one of its lines).
    /// </summary>
    public class SaleQuoteAccountIdCriterion : PropertyCriterion
    {
        public SaleQuoteAccountIdCriterion(int accountId)
            : base("AccountId", accountId, true)
        {
        }
    }
}
