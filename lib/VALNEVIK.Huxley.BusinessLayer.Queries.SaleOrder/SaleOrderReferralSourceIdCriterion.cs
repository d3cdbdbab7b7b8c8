/*
 * Matches a record by its own ReferralSourceId equalling the id; its lines are not searched,
 * because searchLines is false.
 */
using VALNEVIK.Huxley.BusinessLayer.Queries;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.SaleOrder
{
    /// <summary>
    /// The records with the referralsource.
    /// </summary>
    public class SaleOrderReferralSourceIdCriterion : PropertyCriterion
    {
        public SaleOrderReferralSourceIdCriterion(int referralSourceId)
            : base("ReferralSourceId", referralSourceId, false)
        {
        }
    }
}
