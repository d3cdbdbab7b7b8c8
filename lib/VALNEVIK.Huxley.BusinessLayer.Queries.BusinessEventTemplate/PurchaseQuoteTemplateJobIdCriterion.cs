using VALNEVIK.Huxley.BusinessLayer.Queries;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEventTemplate
{
    /// <summary>
    /// The records with the job (on the record or one of its lines).
    /// </summary>
    public class PurchaseQuoteTemplateJobIdCriterion : PropertyCriterion
    {
        public PurchaseQuoteTemplateJobIdCriterion(int jobId)
            : base("JobId", jobId, true)
        {
        }
    }
}
