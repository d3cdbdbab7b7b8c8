using VALNEVIK.Huxley.BusinessLayer.Queries;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEventTemplate
{
    /// <summary>
    /// The templates whose receipts are grouped with the undeposited funds.
    /// </summary>
    public class CashReceiptEventTemplateGroupWithUndepositedFundsCriterion : PropertyCriterion
    {
        public CashReceiptEventTemplateGroupWithUndepositedFundsCriterion()
            : base("GroupWithUndepositedFunds", true)
        {
        }
    }
}
