using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Queries;
using VALNEVIK.Huxley.Services.API.Templates;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEventTemplate
{
    /// <summary>
    /// The records with the job (on the record or one of its lines).
    /// </summary>
    public class SaleQuoteTemplateJobIdCriterion : PropertyCriterion, ISaleQuoteTemplateCriterion
    {
        public SaleQuoteTemplateJobIdCriterion(int jobId)
            : base("JobId", jobId, true)
        {
        }

        bool IQueryCriterion<ISAPISaleQuoteTemplate>.IsMatch(IDataSession ds, ISAPISaleQuoteTemplate item)
        {
            return IsMatch(ds, item);
        }
    }
}
