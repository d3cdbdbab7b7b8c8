using VALNEVIK.Huxley.BusinessLayer.Queries;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.SaleQuote
{
    /// <summary>
    /// The quotes of the salesperson.
    /// </summary>
    public class SalesPersonIdCriterion : PropertyCriterion
    {
        public SalesPersonIdCriterion(int salesPersonId)
            : base("SalesPersonId", salesPersonId)
        {
        }
    }
}
