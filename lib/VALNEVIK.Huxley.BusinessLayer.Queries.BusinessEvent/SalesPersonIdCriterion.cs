using VALNEVIK.Huxley.BusinessLayer.Queries;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent
{
    /// <summary>The sales made by the salesperson (an employee card).</summary>
    public class SalesPersonIdCriterion : PropertyCriterion
    {
        public SalesPersonIdCriterion(int salesPersonId)
            : base("SalesPersonId", salesPersonId, false)
        {
        }
    }
}
