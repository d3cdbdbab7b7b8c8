/*
 * Matches a record by its own SalesPersonId equalling the id; its lines are not searched, because
 * searchLines is false.
 */
using VALNEVIK.Huxley.BusinessLayer.Queries;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.SaleOrder
{
    /// <summary>
    /// The records with the salesperson.
    /// </summary>
    public class SalesPersonIdCriterion : PropertyCriterion
    {
        public SalesPersonIdCriterion(int salesPersonId)
            : base("SalesPersonId", salesPersonId, false)
        {
        }
    }
}
