/*
 * Matches records on SalesPersonId through the PropertyCriterion base.
 */
using VALNEVIK.Huxley.BusinessLayer.Queries;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEventTemplate
{
    /// <summary>
    /// The records with the salesperson.
    /// </summary>
    public class SaleEventTemplateSalesPersonIdCriterion : PropertyCriterion
    {
        /// <summary>
        /// Third argument is false, unlike the job, tax code and account criteria.
        /// </summary>
        public SaleEventTemplateSalesPersonIdCriterion(int salesPersonId)
            : base("SalesPersonId", salesPersonId, false)
        {
        }
    }
}
