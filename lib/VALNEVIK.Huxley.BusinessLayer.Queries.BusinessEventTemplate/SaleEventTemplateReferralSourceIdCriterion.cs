/*
 * Matches records on ReferralSourceId, with the PropertyCriterion base doing the comparison.
 */
using VALNEVIK.Huxley.BusinessLayer.Queries;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEventTemplate
{
    /// <summary>
    /// The records with the referralsource.
    /// </summary>
    public class SaleEventTemplateReferralSourceIdCriterion : PropertyCriterion
    {
        /// <summary>
        /// Third argument is false, unlike the job, tax code and account criteria.
        /// </summary>
        public SaleEventTemplateReferralSourceIdCriterion(int referralSourceId)
            : base("ReferralSourceId", referralSourceId, false)
        {
        }
    }
}
