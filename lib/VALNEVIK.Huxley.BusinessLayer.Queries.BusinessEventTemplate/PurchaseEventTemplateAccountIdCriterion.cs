using VALNEVIK.Huxley.BusinessLayer.Queries;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEventTemplate
{
    /// <summary>
    /// The records with the account (on the record or one of its lines).
    /// </summary>
    public class PurchaseEventTemplateAccountIdCriterion : PropertyCriterion
    {
        public PurchaseEventTemplateAccountIdCriterion(int accountId)
            : base("AccountId", accountId, true)
        {
        }
    }
}
