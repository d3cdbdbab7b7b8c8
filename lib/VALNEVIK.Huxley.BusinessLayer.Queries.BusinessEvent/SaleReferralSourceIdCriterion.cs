using VALNEVIK.Huxley.BusinessLayer.Queries;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent
{
    /// <summary>The sales of customers referred by the referral source.</summary>
    public class SaleReferralSourceIdCriterion : PropertyCriterion
    {
        public SaleReferralSourceIdCriterion(int referralSourceId)
            : base("ReferralSourceId", referralSourceId, false)
        {
        }
    }
}
